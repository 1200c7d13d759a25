/*
 * Builds the Play screen's objects in code and wires them into the components that run a level.
 * BuildPlay looks up the Manager and PanelManager roots and adds GameManager with its pile
 * positions and a card prefab from PlayCard. It then builds the top and bottom bars holding the
 * GameUIManager widgets, and finally fills a TipManager's prefab and tip objects. PlayCardTarget
 * and PlayCombo build their widgets' child hierarchies and return the component for BuildPlay to
 * store. Objects that show only at certain moments, such as marks, the save area and tips, are
 * switched off as they are created.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Play screen: the card table (GameManager with its card prefab), the Play UI that
/// GameUIManager holds, and the Play parts of TipManager (tip lights, mask, scale and blue tips).
/// </summary>
public static partial class Scene
{
    static void BuildPlay(GameObject play)
    {
        GameObject manager = Roots.Find(r => r.name == "Manager");
        PanelManager panels = Roots.Find(r => r.name == "PanelManager").GetComponent<PanelManager>();

        // GameManager.Deal places table cards relative to this object, row y at -y × 1.5 below it.
        // With the top row at y 6, an eighth row sits at 6 - 7 × 1.5 = -4.5, still above the piles
        // at y -7.
        GameManager game = Add<GameManager>(play, "GameManager");
        // The table's top row is centred here, the hand, used and save piles lie below it.
        game.transform.position = new Vector3(0, 6, 0);
        game.handPos = new Vector3(-8, -7, 0);
        game.usedPos = new Vector3(-1, -7, 0);
        game.savePos = new Vector3(4, -7, 0);
        // GameManager.NewCard instantiates this prefab only when its card pool is empty, so every
        // dealt card shares this hierarchy.
        game.cardPrefab = PlayCard();

        UI_PlaySceneAni bars = Add<UI_PlaySceneAni>(play, "Bars");
        bars.top = Node("Top", bars.gameObject);
        bars.bottom = Node("Bottom", bars.gameObject);
        Menu(bars.top, panels);

        GameUIManager ui = Add<GameUIManager>(play, "GameUIManager");
        ui.cardTarget = PlayCardTarget(bars.top);
        ui.combo = PlayCombo(bars.bottom);
        ui.scoreTarget = Add<UI_ScoreTarget>(bars.top, "ScoreTarget");
        ui.scoreTarget.socreText = Txt(ui.scoreTarget.gameObject, "Text", "0");
        ui.scoreTarget.mark = Img(ui.scoreTarget.gameObject, "Mark").gameObject;
        // The mark starts hidden; GameManager passes the score check to ScoreTarget.TargetComplete
        // after each taken card and at the win.
        ui.scoreTarget.mark.SetActive(false);
        ui.saveArea = Img(bars.bottom, "SaveArea").gameObject.AddComponent<UI_SaveArea>();
        // Starts hidden. GameManager calls saveArea.Initialize only from the save-slot stage on.
        ui.saveArea.gameObject.SetActive(false);
        ui.level = Txt(bars.top, "Level").gameObject.AddComponent<UI_Level>();
        ui.level.levelString = new[] { "Level", "Nivel", "Nível", "مستوى", "Niveau", "レベル", "Level", "레벨", "關卡", "स्तर", "Уровень" };
        ui.startTip = Img(play, "StartTip").gameObject.AddComponent<StartTip>();
        ui.startTip.transform.localPosition = new Vector3(0, 1000, 0);
        ui.startTip.normalSlot = Txt(ui.startTip.gameObject, "Normal", "Collect the gold cards.").gameObject;
        ui.startTip.comboSlot = Node("Combo", ui.startTip.gameObject);
        ui.startTip.comboText = Txt(ui.startTip.comboSlot, "Text").gameObject;
        ui.startTip.blueSlot = Txt(ui.startTip.gameObject, "Blue", "Collect the blue and gold cards.").gameObject;
        ui.startTip.normal = new Font();
        ui.startTip.indan = new Font();
        ui.score = Node("Score", bars.top).AddComponent<ShowNumber>();
        // Six digit slots, each a child image of the Score node; GameManager shows 0 in them when
        // a level starts.
        ui.score.numImage = new Image[6];
        for (int i = 0; i < 6; i++)
            ui.score.numImage[i] = Img(ui.score.gameObject, "Num" + i);
        ui.score.numSprite = Sprites(10);
        ui.score.interval = 2;
        ui.score.numAlignmnet = NumAlignmnet.Mid;

        // Inactive children are searched too, so an existing TipManager under Manager is reused,
        // the first one if there are several. A new one is added only when none exists.
        TipManager[] tips = manager.GetComponentsInChildren<TipManager>(true);
        TipManager tip = tips.Length > 0 ? tips[0] : Add<TipManager>(manager, "TipManager");
        tip.tipLightPrefab = Add<SpriteRenderer>(prefabs, "TipLight").gameObject;
        Add<SpriteRenderer>(tip.tipLightPrefab, "Arrow");
        Add<SpriteRenderer>(tip.tipLightPrefab, "Light");
        // The mask starts hidden. GameManager.Update drops a touch while the mask is active and no
        // other tip is open, which holds play while the blue tip shows.
        tip.mask = Img(play, "TipMask");
        tip.mask.gameObject.SetActive(false);
        tip.scaleTip = Txt(play, "ScaleTip", "An arrow card goes only one up or one down.").gameObject;
        tip.scaleTip.SetActive(false);
        tip.buleTipGo1 = Txt(play, "BlueTip1", "Take the blue cards.").gameObject;
        tip.buleTipGo1.SetActive(false);
        tip.buleTipGo2 = Txt(play, "BlueTip2", "Then the gold cards.").gameObject;
        tip.buleTipGo2.SetActive(false);
    }

    /// <summary>
    /// The card prefab: seven renderers in the order Card.SetCard reads them and a collider a little
    /// smaller than the card (2 by 3), so a card's centre is never inside a neighbour's collider.
    /// </summary>
    static GameObject PlayCard()
    {
        Card card = Add<Card>(prefabs, "Card");
        card.gameObject.AddComponent<BoxCollider>().size = new Vector3(1.9f, 2.9f, 0.05f);
        foreach (string name in new[] { "BottomEffect", "BottomKnife", "Bottom", "Mid", "Top", "TopKnife", "TopEffect" })
            Add<SpriteRenderer>(card.gameObject, name);
        card.valueSpriteA = Sprites(27);
        card.midSprite = Sprites(2);
        card.bottomSprie = Sprites(2);
        card.goldSprite = Sprites(2);
        card.knife = Sprites(2);
        card.bandageSprite = Sprites(1);
        card.keySprite = Sprites(5);
        card.keyPrefab = Add<SpriteRenderer>(prefabs, "Key").gameObject;
        card.lockSprite = Sprites(5);
        card.mossSprite = Sprites(2);
        card.vineSprite = Sprites(2);
        card.upDownSprite = Sprites(2);
        card.chainSprite = Sprites(4);
        card.kelpSprite = Sprites(GameManager.kelpMax);
        card.leafSprite = Sprites(1);
        card.mossUpDownSprite = Sprites(4);
        card.vineUpDownSprite = Sprites(4);
        return card.gameObject;
    }

    /// <summary>
    /// Goal slots: 0 the combo goal, 1 the plain goal header, then up to six goal cards.
    /// </summary>
    static UI_CardTarget PlayCardTarget(GameObject parent)
    {
        UI_CardTarget target = Node("CardTarget", parent).AddComponent<UI_CardTarget>();
        // Eight slots are the two header slots plus six goal cards. All four arrays are filled in
        // the same loop, so index i names the parts of one slot.
        target.targetSlot = new GameObject[8];
        target.targetCard = new GameObject[8];
        target.targetMarkSlot = new GameObject[8];
        target.targetMark = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            target.targetSlot[i] = Node("Slot" + i, target.gameObject);
            target.targetSlot[i].AddComponent<Canvas>();
            target.targetCard[i] = Img(target.targetSlot[i], "Card").gameObject;
            target.targetMarkSlot[i] = Img(target.targetSlot[i], "MarkSlot").gameObject;
            target.targetMark[i] = Img(target.targetSlot[i], "Mark").gameObject;
        }
        target.cardSprite = Sprites(2);
        target.mapBg = Img(parent, "MapBg");
        target.mapSprite = Sprites(2);
        // The combo counter text lives in slot 0, the combo goal slot.
        target.targetComboText = Txt(target.targetSlot[0], "Combo", "0/0");
        return target;
    }

    /// <summary>
    /// Builds the combo counter under the bottom bar: two fire images and two digit images sit
    /// under Counter, and the congratulate image starts hidden while its light image stays active.
    /// </summary>
    static UI_Combo PlayCombo(GameObject parent)
    {
        UI_Combo combo = Node("Combo", parent).AddComponent<UI_Combo>();
        combo.comboGo = Node("Counter", combo.gameObject);
        combo.fireGo = new[] { Img(combo.comboGo, "Fire0").gameObject, Img(combo.comboGo, "Fire1").gameObject };
        combo.numImage = new[] { Img(combo.comboGo, "Num0"), Img(combo.comboGo, "Num1") };
        combo.numSprite = Sprites(10);
        combo.width = 40;
        combo.congratulateImage = Img(combo.gameObject, "Congratulate");
        combo.congratulateImage.gameObject.SetActive(false);
        combo.congratulateLightImage = Img(combo.gameObject, "CongratulateLight");
        combo.congratulateSprite = Sprites(8);
        return combo;
    }
}
