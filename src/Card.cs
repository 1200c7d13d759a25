/*
 * Represents one playing card on a layered table, built from seven sprite renderers: a front face
 * (mid, top, top knife, top effect) and a back face (bottom, bottom knife, bottom effect). SetCard
 * builds a card from an integer code that sets its rank, whether it starts face up, gold or blue
 * styling, and one overlay such as a bandage, key, lock, moss, vine, up-down, chain, kelp or leaf.
 * The matching Set methods can then add or remove overlays, with optional fade and punch tweens.
 * Cover state comes from the shared GameManager.map grid. SetOtherPressed updates this card's own
 * cell and asks each nearby card in lower layers to recheck what lies above it; SetSelfPressed
 * then greys covered cards and flips uncovered face-down ones. OnRecycle returns a card to a
 * neutral hidden state so that SetCard can reuse it.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Card : MonoBehaviour
{
    /// <summary>
    /// Set by SetGold, which also swaps the mid and bottom sprites for the gold pair; only
    /// OnRecycle clears it.
    /// </summary>
    internal bool isGold = false;
    /// <summary>
    /// Set only for SetCard codes 69 and 70. Those codes force the mid and bottom sprites to entry
    /// 1 of their arrays, whatever skin is saved.
    /// </summary>
    internal bool isBlue = false;

    /// <summary>
    /// True while the card shows its back. SetCard sets it for even codes, and SetSelfPressed
    /// clears it only when its flip rotation completes.
    /// </summary>
    internal bool isBack = false;

    /// <summary>
    /// Result of the last SetSelfPressed scan; true means some occupied cell lies above this card.
    /// </summary>
    internal bool isPressed = false;

    internal bool isUsed = false;

    /// <summary>
    /// Keeps its current value when SetCard gets a code that matches none of its branches, such as
    /// 0. That value is Hand on a new or recycled card.
    /// </summary>
    internal CardType cardType = CardType.Hand;

    /// <summary>
    /// Rank in 0..12 for ordinary cards, chosen at random by SetCard or passed to SetValue; jokers
    /// store 100.
    /// </summary>
    internal int cardValue = 0;
    /// <summary>
    /// One slot shared by every overlay. It holds the variant index for key, lock, moss, vine, leaf
    /// and the combined up-down overlays, or the count for chain and kelp. SetChain and SetKelp
    /// compare against it to decide whether to animate, so a value left by another overlay affects
    /// that check.
    /// </summary>
    internal int specialValue = 0;
    /// <summary>
    /// This card's cell in GameManager.map and tableCardIsPressedList. x is the layer: a cell with
    /// a larger x covers cells with a smaller x in the neighbouring 3x3 block of y and z.
    /// </summary>
    internal int x = 0;
    internal int y = 0;
    internal int z = 0;

    internal Vector3 endPos = Vector3.zero;
    internal Vector3 endAngle = Vector3.zero;

    /// <summary>
    /// Fetched by position in SetCard. The three bottom renderers form the back face and the four
    /// others the front face, as ShowDir toggles them.
    /// </summary>
    internal SpriteRenderer bottomEffect;
    internal SpriteRenderer bottomKnife;
    internal SpriteRenderer bottom;

    internal SpriteRenderer mid;

    internal SpriteRenderer top;
    internal SpriteRenderer topKnife;
    internal SpriteRenderer topEffect;


    /// <summary>
    /// Rank sprites. Entries 0..12 and 13..25 hold two variants of each rank, picked at random, and
    /// entry 26 is the joker face, so the array needs at least 27 entries.
    /// </summary>
    public Sprite[] valueSpriteA = null;
    /// <summary>
    /// Indexed by the saved CardSkin value. Entry 1 is also the mid sprite forced for blue cards.
    /// </summary>
    public Sprite[] midSprite = null;
    /// <summary>
    /// Back sprites, indexed by CardSkin like midSprite; entry 1 is also forced for blue cards.
    /// </summary>
    public Sprite[] bottomSprie = null;
    /// <summary>
    /// SetGold puts entry 0 on the bottom renderer and entry 1 on the mid renderer.
    /// </summary>
    public Sprite[] goldSprite = null;
    public Sprite[] knife = null;

    /// <summary>
    /// Only entry 0 is used, and it goes on both effect renderers.
    /// </summary>
    public Sprite[] bandageSprite = null;
    internal bool isbandage = false;
    /// <summary>
    /// Indexed by the key variant, which SetCard passes as 0..4.
    /// </summary>
    public Sprite[] keySprite = null;
    /// <summary>
    /// SetKey instantiates this four times per shown key, as decorations parented to the card.
    /// </summary>
    public GameObject keyPrefab = null;
    internal bool isKey = false;
    public Sprite[] lockSprite = null;
    internal bool isLock = false;
    public Sprite[] mossSprite = null;
    internal bool isMoss = false;
    public Sprite[] vineSprite = null;
    internal bool isVine = false;

    /// <summary>
    /// Up-down variant. SetMossUpDown and SetVineUpDown combine it with specialValue to pick one of
    /// their sprites.
    /// </summary>
    internal int upDownValue = 0;

    public Sprite[] upDownSprite = null;

    /// <summary>
    /// Indexed by count minus one, so the chain count of 4 that SetCard uses needs at least four
    /// entries.
    /// </summary>
    public Sprite[] chainSprite = null;
    internal bool isChain = false;


    /// <summary>
    /// Indexed by count minus one, like chainSprite. SetCard starts kelp cards at
    /// GameManager.kelpMax, so the array needs at least that many entries.
    /// </summary>
    public Sprite[] kelpSprite = null;
    internal bool isKelp = false;

    public Sprite[] leafSprite = null;
    internal bool isLeaf = false;

    /// <summary>
    /// Laid out in pairs per moss variant: the entry is mossIndex * 2 + upDownIndex.
    /// </summary>
    public Sprite[] mossUpDownSprite = null;
    internal bool isMossUpDown = false;

    public Sprite[] vineUpDownSprite = null;
    internal bool isVineUpDown = false;

    /// <summary>
    /// Holds the four key decorations made by SetKey, so that hiding the key or OnRecycle can
    /// destroy them.
    /// </summary>
    private List<GameObject> keyGo = new List<GameObject>();

    /// <summary>
    /// Builds a card from a layout code. Codes come in pairs that differ only in parity: the even
    /// member starts face down and the odd one face up, so 11 and 12 are both key-0 cards and only
    /// 12 starts on its back. Fields that the chosen branch does not touch keep their current
    /// values, which OnRecycle resets.
    /// </summary>
    public void SetCard(int index)
    {
        GetComponent<BoxCollider>().enabled = true;
        // The fixed indices depend on the hierarchy order of the renderers, inactive ones included
        // through the true argument, and any renderer on the card itself comes first. Key
        // decorations from SetKey are parented later, so they come after these seven.
        bottomEffect = GetComponentsInChildren<SpriteRenderer>(true)[0];
        bottomKnife = GetComponentsInChildren<SpriteRenderer>(true)[1];
        bottom = GetComponentsInChildren<SpriteRenderer>(true)[2];
        mid = GetComponentsInChildren<SpriteRenderer>(true)[3];
        top = GetComponentsInChildren<SpriteRenderer>(true)[4];
        topKnife = GetComponentsInChildren<SpriteRenderer>(true)[5];
        topEffect = GetComponentsInChildren<SpriteRenderer>(true)[6];

        // Every renderer goes on the Card sorting layer at order 0. SetLayer later raises the
        // order of five of them; the two knife renderers stay at 0.
        bottomEffect.sortingLayerName = "Card";
        bottomKnife.sortingLayerName = "Card";
        bottom.sortingLayerName = "Card";
        mid.sortingLayerName = "Card";
        top.sortingLayerName = "Card";
        topKnife.sortingLayerName = "Card";
        topEffect.sortingLayerName = "Card";

        bottomEffect.sortingOrder = 0;
        bottomKnife.sortingOrder = 0;
        bottom.sortingOrder = 0;
        mid.sortingOrder = 0;
        top.sortingOrder = 0;
        topKnife.sortingOrder = 0;
        topEffect.sortingOrder = 0;

        // Random.Range with integer bounds excludes the maximum, so the rank falls in 0..12. The
        // joker branch below can overwrite it, and so can a later SetValue call.
        cardValue = Random.Range(0, 13);

        // Each skin branch picks the same way: the rank plus 0 or 13 at random, so rank 4 shows
        // entry 4 or entry 17.
        if(PlayerPrefs.GetInt("CardSkin")== 0)
        {
            top.sprite = valueSpriteA[cardValue + 13 * Random.Range(0, 2)];
        }
        else if (PlayerPrefs.GetInt("CardSkin") == 1)

        {
            top.sprite = valueSpriteA[cardValue + 13 * Random.Range(0, 2)];
        }
        else if (PlayerPrefs.GetInt("CardSkin") == 2)

        {
            top.sprite = valueSpriteA[cardValue + 13 * Random.Range(0, 2)];
        }
        else if (PlayerPrefs.GetInt("CardSkin") == 2)

        {
            top.sprite = valueSpriteA[cardValue + 13 * Random.Range(0, 2)];
        }

        // CardSkin indexes the mid and back arrays directly, so every stored skin value needs an
        // entry in both. SetGold and the blue branch below replace these sprites, which is why
        // these two lines must run first.
        mid.sprite = midSprite[PlayerPrefs.GetInt("CardSkin") ];

        bottom.sprite = bottomSprie[PlayerPrefs.GetInt("CardSkin")];
        // Even codes start face down. In C#, -1 % 2 is -1, so the hand code -1 starts face up.
        isBack = index % 2 == 0;

        if (index == -1)
            cardType = CardType.Hand;

        // Plain cards. Codes 3 and 4 are the same cards with gold styling.
        if (index == 1 || index == 2)
            cardType = CardType.Normal;

        if (index == 3 || index == 4)
        {
            cardType = CardType.Normal;
            SetGold();
        }

        // Jokers ignore the random rank: cardValue becomes 100 and the top sprite is entry 26.
        if (index == 5 || index == 6)
        {
            cardType = CardType.Joker;
            cardValue = 100;
            if (PlayerPrefs.GetInt("CardType") == 0)
            {
                top.sprite = valueSpriteA[26];
            } else if (PlayerPrefs.GetInt("CardType") == 1)
            {
                top.sprite = valueSpriteA[26];
            }
            else if (PlayerPrefs.GetInt("CardType") == 2)
            {
                top.sprite = valueSpriteA[26];
            }
            else if (PlayerPrefs.GetInt("CardType") == 3)
            {
                top.sprite = valueSpriteA[26];
            }
        }

        // Bandage cards. Codes 9 and 10 add gold styling.
        if (index == 7 || index == 8)
        {
            cardType = CardType.Bandage;
            SetBandage(true, false);
        }

        if (index == 9 || index == 10)
        {
            cardType = CardType.Bandage;
            SetBandage(true, false);
            SetGold();
        }

        // From here through code 40, keys, locks and gold locks repeat in groups of six codes for
        // variants 0..4. For example, 23/24 is key 2, 25/26 is lock 2 and 27/28 is gold lock 2.
        if(index == 11 || index == 12)
        {
            cardType = CardType.Key;
            SetKey(true, false, 0);
        }

        if(index == 13 || index == 14)
        {
            cardType = CardType.Lock;
            SetLock(true, false, 0);
        }
        // SetGold and SetLock touch different renderers and flags, so calling SetGold first does
        // not change the result.
        if (index == 15 || index == 16)
        {
            SetGold();
            cardType = CardType.Lock;
            SetLock(true, false, 0);
            
        }
        if (index == 17 || index == 18)
        {
            cardType = CardType.Key;
            SetKey(true, false, 1);
        }

        if (index == 19 || index == 20)
        {
            cardType = CardType.Lock;
            SetLock(true, false, 1);
        }

        if (index == 21 || index == 22)
        {
            SetGold();
            cardType = CardType.Lock;
            SetLock(true, false, 1);

        }

        if (index == 23 || index == 24)
        {
            cardType = CardType.Key;
            SetKey(true, false, 2);
        }

        if (index == 25 || index == 26)
        {
            cardType = CardType.Lock;
            SetLock(true, false, 2);
        }

        if (index == 27 || index == 28)
        {
            SetGold();
            cardType = CardType.Lock;
            SetLock(true, false, 2);

        }

        if (index == 29 || index == 30)
        {
            cardType = CardType.Key;
            SetKey(true, false, 3);
        }

        if (index == 31 || index == 32)
        {
            cardType = CardType.Lock;
            SetLock(true, false, 3);
        }

        if (index == 33 || index == 34)
        {
            SetGold();
            cardType = CardType.Lock;
            SetLock(true, false, 3);

        }

        if (index == 35 || index == 36)
        {
            cardType = CardType.Key;
            SetKey(true, false, 4);
        }
        if (index == 37 || index == 38)
        {
            cardType = CardType.Lock;
            SetLock(true, false, 4);
        }
        if (index == 39 || index == 40)
        {
            SetGold();
            cardType = CardType.Lock;
            SetLock(true, false, 4);

        }

        // Moss and vine follow the same pattern for variants 0 and 1: 41/42 is moss 0, 43/44 vine
        // 0 and 45/46 gold vine 0, then codes 47..52 repeat this for variant 1. Gold moss uses
        // codes 71..74 further down.
        if (index == 41 || index == 42)
        {
            cardType = CardType.Moss;
            SetMoss(true, false, 0);
        }

        if (index == 43 || index == 44)
        {
            cardType = CardType.Vine;
            SetVine(true, false, 0);

        }

        if (index == 45 || index == 46)
        {
            SetGold();
            cardType = CardType.Vine;
            SetVine(true, false, 0);

        }

        if (index == 47 || index == 48)
        {
            cardType = CardType.Moss;
            SetMoss(true, false, 1);
        }

        if (index == 49 || index == 50)
        {
            cardType = CardType.Vine;
            SetVine(true, false, 1);

        }

        if (index == 51 || index == 52)
        {
            SetGold();
            cardType = CardType.Vine;
            SetVine(true, false, 1);
        }

        // Up-down cards set only upDownValue and the overlay sprites; SetUpDown leaves
        // specialValue as it was.
        if (index == 53 || index == 54)
        {
            cardType = CardType.UpDown;
            SetUpDown(true, false, 0);
        }
        if (index == 55 || index == 56)
        {
            cardType = CardType.UpDown;
            SetUpDown(true, false, 1);
        }

        // Chain cards start at a count of 4. On a new or recycled card specialValue is 0, so
        // SetChain sees a change and plays its fade-in and pulse.
        if (index == 57 || index == 58)
        {
            cardType = CardType.Chain;
            SetChain(4);
        }

        if (index == 59 || index == 60)
        {
            SetGold();
            cardType = CardType.Chain;
            SetChain(4);
        }

        // Kelp cards start at GameManager.kelpMax, and their count is kept in specialValue the
        // same way as for chains.
        if (index == 61 || index == 62)
        {
            cardType = CardType.Kelp;
            SetKelp(GameManager.kelpMax);
        }

        if (index == 63 || index == 64)
        {
            SetGold();
            cardType = CardType.Kelp;
            SetKelp(GameManager.kelpMax);
        }

        if (index == 65 || index == 66)
        {
            cardType = CardType.Leaf;
            SetLeaf(true, false, 0);
        }

        if (index == 67 || index == 68)
        {
            SetGold();
            cardType = CardType.Leaf;
            SetLeaf(true, false, 0);
        }

        // Blue cards replace the skin's back and mid sprites with entry 1 of each array.
        if(index == 69 || index == 70)
        {
            cardType = CardType.Normal;
            isBlue = true;
            bottom.sprite = bottomSprie[1];
            mid.sprite = midSprite[1];
        }

        if(index == 71 || index == 72)
        {
            SetGold();
            cardType = CardType.Moss;
            SetMoss(true, false, 0);
        }

        if (index == 73 || index == 74)
        {
            SetGold();
            cardType = CardType.Moss;
            SetMoss(true, false, 1);
        }

        // Codes 75..82 (moss) and 83..90 (vine) step through the four combinations of variant and
        // up-down index in the order (0,0), (0,1), (1,0), (1,1).
        if (index == 75 || index == 76)
        {
            cardType = CardType.MossUpDown;
            SetMossUpDown(true, false, 0, 0);
        }
        if (index == 77 || index == 78)
        {
            cardType = CardType.MossUpDown;
            SetMossUpDown(true, false, 0, 1);
        }
        if (index == 79 || index == 80)
        {
            cardType = CardType.MossUpDown;
            SetMossUpDown(true, false, 1, 0);
        }
        if (index == 81 || index == 82)
        {
            cardType = CardType.MossUpDown;
            SetMossUpDown(true, false, 1, 1);
        }
        if (index == 83 || index == 84)
        {
            cardType = CardType.VineUpDown;
            SetVineUpDown(true, false, 0, 0);
        }
        if (index == 85 || index == 86)
        {
            cardType = CardType.VineUpDown;
            SetVineUpDown(true, false, 0, 1);
        }
        if (index == 87 || index == 88)
        {
            cardType = CardType.VineUpDown;
            SetVineUpDown(true, false, 1, 0);
        }
        if (index == 89 || index == 90)
        {
            cardType = CardType.VineUpDown;
            SetVineUpDown(true, false, 1, 1);
        }
    }

    /// <summary>
    /// Replaces the rank of a card whose renderers SetCard has already assigned. A joker is first
    /// demoted to Normal so it can take an ordinary rank, and passing 1000 makes the card a joker
    /// instead. Other cardType values and overlay state are left alone.
    /// </summary>
    public void SetValue(int index)
    {
        if(cardType == CardType.Joker)
        {
            cardType = CardType.Normal;
        }

        if(index == 1000)
        {
            cardType = CardType.Joker;
        }

        // For ordinary cards the rank must be in 0..12, because it indexes valueSpriteA directly:
        // SetValue(5) shows entry 5 or entry 18.
        cardValue = index;

        if (cardType == CardType.Joker)
        {
            // The 1000 passed in is not kept; jokers store 100, as in SetCard.
            cardValue = 100;
            if (PlayerPrefs.GetInt("CardSkin") == 0)
            {
                top.sprite = valueSpriteA[26];
            }
            else if (PlayerPrefs.GetInt("CardSkin") == 1)
            {
                top.sprite = valueSpriteA[26];
            }
            else if (PlayerPrefs.GetInt("CardSkin") == 2)
            {
                top.sprite = valueSpriteA[26];
            }
            else if (PlayerPrefs.GetInt("CardSkin") == 2)
            {
                top.sprite = valueSpriteA[26];
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("CardSkin") == 0)
            {
                top.sprite = valueSpriteA[cardValue + 13 * Random.Range(0, 2)];
            }
            else if (PlayerPrefs.GetInt("CardSkin") == 1)
            {
                top.sprite = valueSpriteA[cardValue + 13 * Random.Range(0, 2)];
            }
            else if (PlayerPrefs.GetInt("CardSkin") == 2)
            {
                top.sprite = valueSpriteA[cardValue + 13 * Random.Range(0, 2)];
            }
            else if (PlayerPrefs.GetInt("CardSkin") == 2)
            {
                top.sprite = valueSpriteA[cardValue + 13 * Random.Range(0, 2)];
            }
        }
    }

    /// <summary>
    /// Recomputes whether anything covers this card and, if it is now uncovered and face down,
    /// flips it face up. overturnIndex delays the flip by 0.1 s per step so that several cards
    /// freed by one pick turn in sequence, and isScale adds a short size pulse. It ends by tinting
    /// every renderer under the card grey when covered and white otherwise.
    /// </summary>
    public void SetSelfPressed(int overturnIndex, bool isScale)
    {

        isPressed = false;

        // Only layers above this card (first index greater than x) are scanned, across the 3x3
        // block around y and z. Indices past the grid edges throw and the empty catch swallows
        // them, so edge cards need no separate bounds checks.
        for (int i = x + 1; i < GameManager.map.GetLength(0); i++)
        {
            for (int j = y - 1; j < y + 2; j++)
            {
                for (int n = z - 1; n < z + 2; n++)
                {
                    try
                    {
                        if (GameManager.map[i, j, n] > 0)
                        {
                            isPressed = true;
                            // The break leaves only the innermost loop, so the scan goes on.
                            // Nothing sets isPressed back to false afterwards, so the result is
                            // the same.
                            break;
                        }
                    }
                    catch
                    {
                    }
                }
            }

        }

        if (!isPressed && isBack)
        {
            // Finishing running tweens first means the scale pulse below starts from the card's
            // settled scale rather than a value in the middle of an earlier pulse.
            transform.DOComplete();

            if (isScale)
            {
                // Grows by 0.175 over 0.15 s and shrinks back over another 0.15 s; a yoyo with two
                // loops ends at the starting scale.
                transform.DOScale(transform.localScale + Vector3.one * 0.175f, 0.15f).SetEase(Ease.InOutQuad).SetLoops(2, LoopType.Yoyo).Play().SetDelay(overturnIndex * 0.1f);
            }

            // The rotation starts 0.15s after the scale pulse, at its peak, and adds -180 degrees
            // to local Y. A card parked at 180 by OnRecycle therefore ends at 0. isBack only turns
            // false when the rotation completes, so a flip still under way, finished by the
            // DOComplete above, is not started again.
            if (isBack)
            {
                transform.DORotate(new Vector3(0, -180, 0), 0.2f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetDelay(overturnIndex * 0.1f + 0.15f).Play().OnComplete(() =>
                {
                    isBack = false;
                });

                // The face swap fires 0.1 s into the 0.2 s linear turn, when the card has rotated
                // 90 degrees and is edge-on. With overturnIndex 2, the pulse starts at 0.2 s, the
                // turn runs from 0.35 s to 0.55 s, and ShowDir(true) runs at 0.45 s. The coroutine
                // runs on GameManager.instance, so deactivating this card does not stop it.
                GameManager.instance.StartCoroutine(ShowDirDelay(true, 0.1f + overturnIndex * 0.1f + 0.15f));
            }
        }

        SpriteRenderer[] sprs = GetComponentsInChildren<SpriteRenderer>(true);

        // The tint covers every sprite renderer under the card, inactive ones included, so a face
        // that ShowDir hides is already tinted when it appears.
        if (isPressed)
        {
            for (int i = 0; i < sprs.Length; i++)
            {
                sprs[i].color = new Color(0.7f, 0.7f, 0.7f, 1);
            }
        }
        else
        {
            for (int i = 0; i < sprs.Length; i++)
            {
                sprs[i].color = new Color(1f, 1f, 1f, 1f);
            }
        }
    }

    /// <summary>
    /// Writes this card's own cell in GameManager.map: 0 when it is picked off the table, 1
    /// otherwise. It then lets each occupied neighbour below recheck its cover through
    /// SetSelfPressed. x, y and z must already hold this card's cell.
    /// </summary>
    public void SetOtherPressed(bool isPick)
    {
        if (isPick)
        {
            GameManager.map[x, y, z] = 0;
        }
        else
        {
            GameManager.map[x, y, z] = 1;
        }

        int number = 0;

        // Layers are walked downward from x - 1 to 0 over the same 3x3 block, which are the cells
        // whose cover scan includes this card's cell.
        for (int i = x - 1; i >= 0; i--)
        {
            for (int j = y - 1; j < y + 2; j++)
            {
                for (int n = z - 1; n < z + 2; n++)
                {
                    try
                    {
                        if (GameManager.map[i, j, n] > 0)
                        {
                            // number counts each neighbour that is rechecked, flipped or not, and
                            // sets its flip delay: the first gets 0 s, the second 0.1 s, and so
                            // on. If the call throws, for example on a null entry in
                            // tableCardIsPressedList or an index past the edge, the catch skips it
                            // and number is not advanced.
                            GameManager.tableCardIsPressedList[i, j, n].SetSelfPressed(number, true);
                            number++;
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gives the card gold front and back sprites and clears both knife sprites. It must run after
    /// SetCard assigns the skin sprites, or those would overwrite the gold ones.
    /// </summary>
    private void SetGold()
    {
        isGold = true;

        mid.sprite = goldSprite[1];
        bottom.sprite = goldSprite[0];
       
        topKnife.sprite = null;
        bottomKnife.sprite = null;
    }

    /// <summary>
    /// Shows or removes the bandage overlay on both effect renderers. Showing with isAni fades
    /// alpha to 1 over 0.25 s. Removing plays the break sound and, with isAni, punches the card and
    /// fades the overlay out before clearing the sprites; without isAni it clears them at once. The
    /// key, lock, moss, vine, leaf and up-down methods below follow the same flow.
    /// </summary>
    public void SetBandage(bool showBandage, bool isAni)
    {
        isbandage = showBandage;

        if (showBandage)
        {
            topEffect.sprite = bandageSprite[0];
            bottomEffect.sprite = bandageSprite[0];
            if (isAni)
            {
                topEffect.DOFade(1, 0.25f).SetEase(Ease.Linear).Play();
                bottomEffect.DOFade(1, 0.25f).SetEase(Ease.Linear).Play();
            }
        }
        else
        {
            AudioManager.instance.PlaySound(SoundName.BreakBandage);

            if (isAni)
            {
                // After this fade both effect renderers stay at alpha 0. Only a later fade-in or
                // OnRecycle's colour reset brings alpha back to 1.
                transform.DOPunchScale(Vector3.one * 0.1f, 0.5f).Play();
                topEffect.DOFade(0, 0.25f).SetEase(Ease.Linear).Play();
                bottomEffect.DOFade(0, 0.25f).SetEase(Ease.Linear).Play().OnComplete(() =>
                {
                    // Clearing the sprites in OnComplete keeps the overlay visible while it fades;
                    // clearing them first would hide it at once.
                    topEffect.sprite = null;
                    bottomEffect.sprite = null;
                });
            }
            else
            {
                topEffect.sprite = null;
                bottomEffect.sprite = null;
            }
        }
    }

    /// <summary>
    /// Shows or removes a key overlay of variant keyIndex, kept in specialValue. Showing also
    /// creates four keyPrefab copies as children, each rocking 25 degrees about local Z back and
    /// forth forever. Removing destroys four entries of keyGo, so it needs the four created by an
    /// earlier show.
    /// </summary>
    public void SetKey(bool showKey, bool isAni, int keyIndex)
    {
        specialValue = keyIndex;
        isKey = showKey;

        if (showKey)
        {
            keyGo.Clear();

            topEffect.sprite = keySprite[keyIndex];
            bottomEffect.sprite = keySprite[keyIndex];

            if (isAni)
            {
                topEffect.DOFade(1, 0.25f).SetEase(Ease.Linear).Play();
                bottomEffect.DOFade(1, 0.25f).SetEase(Ease.Linear).Play();
            }

            for (int i = 0; i < 4; i++)
            {
                var key = Instantiate(keyPrefab);
                key.transform.SetParent(transform);

                keyGo.Add(key);

                key.transform.DORotate(new Vector3(0, 0, -25), 1, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Yoyo).Play();
            }

            // One pair of decorations sits at local z -0.025 and the other at 0.025, one pair on
            // each side of the card plane.
            keyGo[0].transform.localPosition = new Vector3(0.9f, 1.55f, -0.025f);
            keyGo[1].transform.localPosition = new Vector3(-0.6f, -0.5f, -0.025f);
            keyGo[2].transform.localPosition = new Vector3(-0.6f, -0.5f, 0.025f);
            keyGo[3].transform.localPosition = new Vector3(0.7f, 1.55f, 0.025f);
        }
        else
        {
            AudioManager.instance.PlaySound(SoundName.PickKey);

            if (isAni)
            {
                transform.DOPunchScale(Vector3.one * 0.1f, 0.5f).Play();
                topEffect.DOFade(0, 0.25f).SetEase(Ease.Linear).Play();
                bottomEffect.DOFade(0, 0.25f).SetEase(Ease.Linear).Play().OnComplete(() =>
                {
                    topEffect.sprite = null;
                    bottomEffect.sprite = null;
                });
            }
            else
            {
                topEffect.sprite = null;
                bottomEffect.sprite = null;
            }

            for (int i = 0; i < 4; i++)
            {
                // Destroy takes effect at the end of the frame; the list is emptied right after so
                // that later calls do not reuse the old references.
                Destroy(keyGo[i]);
            }
            keyGo.Clear();
        }
    }

    /// <summary>
    /// Lock overlay of variant lockIndex, which SetCard passes as 0..4, kept in specialValue
    /// alongside isLock. Removing it plays the lock-break sound.
    /// </summary>
    public void SetLock(bool showLock, bool isAni, int lockIndex)
    {
        isLock = showLock;
        specialValue = lockIndex;

        if (showLock)
        {
            topEffect.sprite = lockSprite[lockIndex];
            bottomEffect.sprite = lockSprite[lockIndex];

            if (isAni)
            {
                topEffect.DOFade(1, 0.25f).SetEase(Ease.Linear).Play();
                bottomEffect.DOFade(1, 0.25f).SetEase(Ease.Linear).Play();
            }
        }
        else
        {
            AudioManager.instance.PlaySound(SoundName.BreakLock);

            if (isAni)
            {
                transform.DOPunchScale(Vector3.one * 0.1f, 0.5f).Play();
                topEffect.DOFade(0, 0.25f).SetEase(Ease.Linear).Play();
                bottomEffect.DOFade(0, 0.25f).SetEase(Ease.Linear).Play().OnComplete(() =>
                {
                    topEffect.sprite = null;
                    bottomEffect.sprite = null;
                });
            }
            else
            {
                topEffect.sprite = null;
                bottomEffect.sprite = null;
            }
        }
    }

    /// <summary>
    /// Moss overlay of variant 0 or 1, as SetCard uses it, with the same show and remove flow as
    /// SetBandage and the moss-break sound.
    /// </summary>
    public void SetMoss(bool showMoss, bool isAni, int mossIndex)
    {
        specialValue = mossIndex;
        isMoss = showMoss;

        if (showMoss)
        {
            topEffect.sprite = mossSprite[mossIndex];
            bottomEffect.sprite = mossSprite[mossIndex];

            if (isAni)
            {
                topEffect.DOFade(1, 0.25f).SetEase(Ease.Linear).Play();
                bottomEffect.DOFade(1, 0.25f).SetEase(Ease.Linear).Play();
            }
        }
        else
        {
            AudioManager.instance.PlaySound(SoundName.BreakMoss);

            if (isAni)
            {
                transform.DOPunchScale(Vector3.one * 0.1f, 0.5f).Play();
                topEffect.DOFade(0, 0.25f).SetEase(Ease.Linear).Play();
                bottomEffect.DOFade(0, 0.25f).SetEase(Ease.Linear).Play().OnComplete(() =>
                {
                    topEffect.sprite = null;
                    bottomEffect.sprite = null;
                });
            }
            else
            {
                topEffect.sprite = null;
                bottomEffect.sprite = null;
            }
        }
    }

    /// <summary>
    /// Vine overlay of variant 0 or 1, as SetCard uses it, with the same flow as SetMoss and the
    /// vine-break sound.
    /// </summary>
    public void SetVine(bool showVine, bool isAni, int vineIndex)
    {
        specialValue = vineIndex;
        isVine = showVine;

        if (showVine)
        {
            topEffect.sprite = vineSprite[vineIndex];
            bottomEffect.sprite = vineSprite[vineIndex];

            if (isAni)
            {
                topEffect.DOFade(1, 0.25f).SetEase(Ease.Linear).Play();
                bottomEffect.DOFade(1, 0.25f).SetEase(Ease.Linear).Play();
            }
        }
        else
        {
            AudioManager.instance.PlaySound(SoundName.BreakVine);

            if (isAni)
            {
                transform.DOPunchScale(Vector3.one * 0.1f, 0.5f).Play();
                topEffect.DOFade(0, 0.25f).SetEase(Ease.Linear).Play();
                bottomEffect.DOFade(0, 0.25f).SetEase(Ease.Linear).Play().OnComplete(() =>
                {
                    topEffect.sprite = null;
                    bottomEffect.sprite = null;
                });
            }
            else
            {
                topEffect.sprite = null;
                bottomEffect.sprite = null;
            }
        }
    }

    /// <summary>
    /// Up-down overlay chosen by upDownIndex. Unlike the other overlays it keeps no bool flag,
    /// leaves specialValue untouched and plays no sound on removal. upDownValue keeps the last
    /// index passed, even when hiding.
    /// </summary>
    public void SetUpDown(bool showUpDown, bool isAni,  int upDownIndex)
    {
        upDownValue = upDownIndex;

        if (showUpDown)
        {
            topEffect.sprite = upDownSprite[upDownIndex];
            bottomEffect.sprite = upDownSprite[upDownIndex];

            if (isAni)
            {
                topEffect.DOFade(1, 0.25f).SetEase(Ease.Linear).Play();
                bottomEffect.DOFade(1, 0.25f).SetEase(Ease.Linear).Play();
            }
        }
        else
        {
            if (isAni)
            {
                transform.DOPunchScale(Vector3.one * 0.1f, 0.5f).Play();
                topEffect.DOFade(0, 0.25f).SetEase(Ease.Linear).Play();
                bottomEffect.DOFade(0, 0.25f).SetEase(Ease.Linear).Play().OnComplete(() =>
                {
                    topEffect.sprite = null;
                    bottomEffect.sprite = null;
                });
            }
            else
            {
                topEffect.sprite = null;
                bottomEffect.sprite = null;
            }
        }
    }

    /// <summary>
    /// Sets the chain count and shows chainSprite[count - 1]; a count of 0 or less removes the
    /// overlay. Animation runs only when the count differs from specialValue. Going from 4 to 3
    /// shows entry 2, fades the overlay to full alpha and pulses both effect renderers by 0.05;
    /// going from 1 to 0 punches the whole card and fades the overlay out. A call with the same
    /// count only reassigns the sprites.
    /// </summary>
    public void SetChain(int ChainIndex)
    {
  
        bool needAni = specialValue != ChainIndex;
        specialValue = ChainIndex;
        isChain = ChainIndex > 0;

        if (specialValue > 0)
        {
            topEffect.sprite = chainSprite[specialValue - 1];
            bottomEffect.sprite = chainSprite[specialValue - 1];

            if (needAni)
            {
                topEffect.DOFade(1, 0.25f).SetEase(Ease.Linear).Play();
                bottomEffect.DOFade(1, 0.25f).SetEase(Ease.Linear).Play();
                topEffect.transform.DOPunchScale(Vector3.one * 0.05f, 0.5f).Play().OnComplete(() =>
                {
                    // Puts each effect renderer back at unit scale when its punch ends, so their
                    // resting local scale is taken to be one.
                    topEffect.transform.localScale = Vector3.one;
                });
                bottomEffect.transform.DOPunchScale(Vector3.one * 0.05f, 0.5f).Play().OnComplete(() =>
                {
                    bottomEffect.transform.localScale = Vector3.one;
                });
            }
        }
        else
        {
            if (needAni)
            {
                transform.DOPunchScale(Vector3.one * 0.1f, 0.5f).Play();
                topEffect.DOFade(0, 0.25f).SetEase(Ease.Linear).Play();
                bottomEffect.DOFade(0, 0.25f).SetEase(Ease.Linear).Play().OnComplete(() =>
                {
                    topEffect.sprite = null;
                    bottomEffect.sprite = null;
                });
            }
            else
            {
                topEffect.sprite = null;
                bottomEffect.sprite = null;
            }
        }
    }

    /// <summary>
    /// Same count-driven flow as SetChain, using kelpSprite. SetCard starts kelp at
    /// GameManager.kelpMax, and removal plays no sound.
    /// </summary>
    public void SetKelp(int kelpIndex)
    {
        isKelp = kelpIndex > 0;

        bool needAni = specialValue != kelpIndex;
        specialValue = kelpIndex;

        if (specialValue > 0)
        {
            topEffect.sprite = kelpSprite[specialValue - 1];
            bottomEffect.sprite = kelpSprite[specialValue - 1];

            if (needAni)
            {
                topEffect.DOFade(1, 0.25f).SetEase(Ease.Linear).Play();
                bottomEffect.DOFade(1, 0.25f).SetEase(Ease.Linear).Play();
                topEffect.transform.DOPunchScale(Vector3.one * 0.05f, 0.5f).Play().OnComplete(() =>
                {
                    topEffect.transform.localScale = Vector3.one;
                });
                bottomEffect.transform.DOPunchScale(Vector3.one * 0.05f, 0.5f).Play().OnComplete(() =>
                {
                    bottomEffect.transform.localScale = Vector3.one;
                });
            }
        }
        else
        {
            if (needAni)
            {
                transform.DOPunchScale(Vector3.one * 0.1f, 0.5f).Play();
                topEffect.DOFade(0, 0.25f).SetEase(Ease.Linear).Play();
                bottomEffect.DOFade(0, 0.25f).SetEase(Ease.Linear).Play().OnComplete(() =>
                {
                    topEffect.sprite = null;
                    bottomEffect.sprite = null;
                });
            }
            else
            {
                topEffect.sprite = null;
                bottomEffect.sprite = null;
            }
        }
    }

    /// <summary>
    /// Leaf overlay; removing it plays the moss-break sound.
    /// </summary>
    public void SetLeaf(bool showLeaf, bool isAni, int leafIndex)
    {
        specialValue = leafIndex;
        isLeaf = showLeaf;

        if (showLeaf)
        {
            topEffect.sprite = leafSprite[leafIndex];
            bottomEffect.sprite = leafSprite[leafIndex];

            if (isAni)
            {
                topEffect.DOFade(1, 0.25f).SetEase(Ease.Linear).Play();
                bottomEffect.DOFade(1, 0.25f).SetEase(Ease.Linear).Play();
            }
        }
        else
        {
            AudioManager.instance.PlaySound(SoundName.BreakMoss);

            if (isAni)
            {
                transform.DOPunchScale(Vector3.one * 0.1f, 0.5f).Play();
                topEffect.DOFade(0, 0.25f).SetEase(Ease.Linear).Play();
                bottomEffect.DOFade(0, 0.25f).SetEase(Ease.Linear).Play().OnComplete(() =>
                {
                    topEffect.sprite = null;
                    bottomEffect.sprite = null;
                });
            }
            else
            {
                topEffect.sprite = null;
                bottomEffect.sprite = null;
            }
        }
    }

    /// <summary>
    /// Combined moss and up-down overlay. mossIndex goes to specialValue and upDownIndex to
    /// upDownValue, and the sprite is entry mossIndex * 2 + upDownIndex, so (1, 0) shows entry 2
    /// and (1, 1) shows entry 3.
    /// </summary>
    public void SetMossUpDown(bool showMoss, bool isAni, int mossIndex, int upDownIndex)
    {
        specialValue = mossIndex;
        upDownValue = upDownIndex;
        isMossUpDown = showMoss;

        if (showMoss)
        {
            topEffect.sprite = mossUpDownSprite[mossIndex * 2 + upDownIndex];
            bottomEffect.sprite = mossUpDownSprite[mossIndex * 2 + upDownIndex];

            if (isAni)
            {
                topEffect.DOFade(1, 0.25f).SetEase(Ease.Linear).Play();
                bottomEffect.DOFade(1, 0.25f).SetEase(Ease.Linear).Play();
            }
        }
        else
        {
            AudioManager.instance.PlaySound(SoundName.BreakMoss);

            if (isAni)
            {
                transform.DOPunchScale(Vector3.one * 0.1f, 0.5f).Play();
                topEffect.DOFade(0, 0.25f).SetEase(Ease.Linear).Play();
                bottomEffect.DOFade(0, 0.25f).SetEase(Ease.Linear).Play().OnComplete(() =>
                {
                    topEffect.sprite = null;
                    bottomEffect.sprite = null;
                });
            }
            else
            {
                topEffect.sprite = null;
                bottomEffect.sprite = null;
            }
        }
    }

    /// <summary>
    /// Vine version of SetMossUpDown, with the same index layout in vineUpDownSprite; removing it
    /// also plays the moss-break sound.
    /// </summary>
    public void SetVineUpDown(bool showVine, bool isAni, int vineIndex, int upDownIndex)
    {
        specialValue = vineIndex;
        upDownValue = upDownIndex;
        isVineUpDown = showVine;

        if (showVine)
        {
            topEffect.sprite = vineUpDownSprite[vineIndex * 2 + upDownIndex];
            bottomEffect.sprite = vineUpDownSprite[vineIndex * 2 + upDownIndex];

            if (isAni)
            {
                topEffect.DOFade(1, 0.25f).SetEase(Ease.Linear).Play();
                bottomEffect.DOFade(1, 0.25f).SetEase(Ease.Linear).Play();
            }
        }
        else
        {
            AudioManager.instance.PlaySound(SoundName.BreakMoss);

            if (isAni)
            {
                transform.DOPunchScale(Vector3.one * 0.1f, 0.5f).Play();
                topEffect.DOFade(0, 0.25f).SetEase(Ease.Linear).Play();
                bottomEffect.DOFade(0, 0.25f).SetEase(Ease.Linear).Play().OnComplete(() =>
                {
                    topEffect.sprite = null;
                    bottomEffect.sprite = null;
                });
            }
            else
            {
                topEffect.sprite = null;
                bottomEffect.sprite = null;
            }
        }
    }

    /// <summary>
    /// Returns the card to a neutral pooled state: inactive, detached from its parent, moved to y
    /// 1000 and turned 180 degrees about Y, with its flags, values and sprites cleared. Sorting
    /// orders and the child active states set by ShowDir are left as they are; SetCard resets the
    /// sorting orders when the card is reused.
    /// </summary>
    public void OnRecycle()
    {
        gameObject.SetActive(false);

        transform.SetParent(null);
        transform.localScale = Vector3.one;
        transform.position = new Vector3(0, 1000, 0);
        transform.eulerAngles = new Vector3(0, 180, 0);

        isGold = false;
        isBlue = false;
        isBack = false;

        isPressed = false;

        isUsed = false;

        cardType = CardType.Hand;

        cardValue = 0;
        specialValue = 0;
        x = 0;
        y = 0;
        z = 0;

        endPos = Vector3.zero;
        endAngle = Vector3.zero;

        // Opaque white undoes both the grey tint from SetSelfPressed and any alpha 0 left by an
        // overlay fade-out.
        bottomEffect.color = new Color(1, 1, 1, 1);
        bottomEffect.sprite = null;
        bottomKnife.color = new Color(1, 1, 1, 1);
        bottomKnife.sprite = null;
        bottom.color = new Color(1, 1, 1, 1);
        bottom.sprite = null;

        mid.color = new Color(1, 1, 1, 1);
        mid.sprite = null;

        top.color = new Color(1, 1, 1, 1);
        top.sprite = null;
        topKnife.color = new Color(1, 1, 1, 1);
        topKnife.sprite = null;
        topEffect.color = new Color(1, 1, 1, 1);
        topEffect.sprite = null;

        isbandage = false;
        isKey = false;
        // Removes any key decorations still attached to the card; Destroy takes effect at the end
        // of the frame.
        if(keyGo.Count > 0)
        {
            for (int i = 0; i < keyGo.Count; i++)
            {
                Destroy(keyGo[i]);
            }
        }
        isLock = false;

        isMoss = false;

        isVine = false;

        isChain = false;

        isKelp = false;

        isLeaf = false;

        isMossUpDown = false;

        isVineUpDown = false;

        upDownValue = 0;
    }

    /// <summary>
    /// Sets the sorting order of the two effect renderers and the bottom, mid and top renderers to
    /// index. The two knife renderers keep the order 0 that SetCard gave them.
    /// </summary>
    public void SetLayer(int index)
    {
        bottomEffect.sortingOrder = index;
        bottom.sortingOrder = index;
        mid.sortingOrder = index;
        top.sortingOrder = index;
        topEffect.sortingOrder = index;
    }

    /// <summary>
    /// With isFront true it shows the front group (mid, top, top knife, top effect) and hides the
    /// back group (bottom, bottom knife, bottom effect); false does the reverse. Exactly one group
    /// is active afterwards.
    /// </summary>
    public void ShowDir(bool isFront)
    {
        bottomEffect.gameObject.SetActive(!isFront);
        bottomKnife.gameObject.SetActive(!isFront);
        bottom.gameObject.SetActive(!isFront);
        mid.gameObject.SetActive(isFront);
        top.gameObject.SetActive(isFront);
        topKnife.gameObject.SetActive(isFront);
        topEffect.gameObject.SetActive(isFront);
    }

    /// <summary>
    /// WaitForSeconds counts scaled game time, so the face swap stays in step with the flip tween
    /// that SetSelfPressed starts alongside it.
    /// </summary>
    public IEnumerator ShowDirDelay(bool isFront, float time)
    {
        yield return new WaitForSeconds(time);

        ShowDir(isFront);
    }
}
