/*
 * Shows the details of one animal kind and lets the player buy or sell it. The kind is chosen by
 * the static animalType index, which all instances share. OnEnter refreshes the image, count,
 * production rate and prices. Buy and Sell hand off to FeedController and then refresh only the
 * count.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

//Animal Panel
public class PanelAnimal : PanelBase
{
    public Image animalImage;
    /// <summary>
    /// Static, so whatever sets it before the panel opens picks the animal; it indexes animalSprite
    /// and FeedController's arrays alike.
    /// </summary>
    public static int animalType = 0;
    public Sprite[] animalSprite;
    public Text animalCountText;
    public Text producingText;
    public Text buyPrice;
    public Text sellPrice;

    public override void OnEnter()
    {
        base.OnEnter();
        ShowAnimalImage();
        ShowAnimalCount();
        ShowProducing();
        ShowPrice();
    }

    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }

    public void ShowAnimalImage()
    {
        animalImage.sprite = animalSprite[animalType];
        animalImage.SetNativeSize();
    }

    public void ShowAnimalCount()
    {
        animalCountText.text = "x" + DataManager.GetAniCount(animalType);
    }

    public void ShowProducing()
    {
        producingText.text = FeedController.animalProducing[animalType] + "/2.5H";
    }

    public void ShowPrice()
    {
        buyPrice.text = FeedController.animalPriceValue[animalType].ToString();
        // The sell price shown is the buy price divided by 3.
        sellPrice.text = (FeedController.animalPriceValue[animalType]/3).ToString();
    }
    public void Buy()
    {
        FeedController.instance.BuyAnimal(animalType);
        ShowAnimalCount();
    }
    public void Sell()
    {
        // Selling is skipped when the player owns none of this animal.
        if (DataManager.GetAniCount(animalType) > 0)
        {
            FeedController.instance.SellAnimal(animalType);
            ShowAnimalCount();
        }
    }
}
