/*
 * Shows the farm's stars, its capacity and the next expansion price. Expand buys one level for the
 * gold listed in priceValue at the current farm level, up to level 9.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelFarmCapacity:PanelBase
{
		public GameObject[] star;
		public Text[] capacityText;
		public Text priceText;

		string[] priceValue = new string[10]{ "0", "12", "25", "50", "100", "150", "200", "300", "500", "????" };

		public override void OnEnter ()
		{
				base.OnEnter ();
				ShowStar ();
				ShowCapacity ();
				ShowPrice ();
		}

		public void ShowStar ()
		{
				for (int i = 0; i < star.Length; i++) { 
						// One star per ten capacity, plus one: a capacity of 25 gives 3 stars.
						star [i].SetActive (i < DataManager.GetFarmCapacity () / 10 + 1);
				}
		}

		public void ShowCapacity ()
		{
				for (int i = 0; i < capacityText.Length; i++) {
						// Label i shows capacity plus i, so the second label previews the value
						// after an expansion.
						capacityText [i].text = (DataManager.GetFarmCapacity () + i).ToString ();
				}
		}

		public void ShowPrice ()
		{
				priceText.text = priceValue [DataManager.GetFarmLevel ()].ToString ();
				if (DataManager.GetFarmLevel () == 0) {
						priceText.text = "Free";
				}
		}

		public void Expand ()
		{
				AudioManager.instance.PlaySound (SoundName.ButtonClick);
				// The level-9 guard also keeps the "????" entry away from int.Parse; when gold is
				// short, the gold shop opens instead.
				if (DataManager.GetFarmLevel () < 9) {
						if (DataManager.GetGoldCount () >= int.Parse (priceValue [DataManager.GetFarmLevel ()])) {
								DataManager.ChangeGoldCount (-int.Parse (priceValue [DataManager.GetFarmLevel ()]));
								DataManager.SetFarmCapacity (1);
								DataManager.SetFarmLevel (1);
								ShowCapacity ();
								FeedController.instance.AddAnimalBonus ();
						} else {
								PanelManager.instance.EnterPanel (PanelType.GoldShop);				
						}
						ShowPrice ();
				}
		}

		public void Exit ()
		{
				PanelManager.instance.ExitPanel ();
		}
}
