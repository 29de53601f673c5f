/*
 * Pet summon button whose cooldown is shown as a fill image. Init binds it to a creep type, icon
 * and shop price. SetActive summons through MinionPlacing and starts the cooldown, either alone or
 * on every shared sibling. The fill and a wall-clock time are saved on disable and restored, minus
 * the elapsed time, on enable. BuyThis sells the pet after confirmation.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AI;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Minions
{
    public class CreepSlot : MonoBehaviour
    {
        public const string resourcesPath = "Pets";

		[SerializeField]
		private Image icon;
		public Image filledPlace;
        public GameObject buyThisPanel;
		private GameObject minionPrefab;
		public Text costText;
        private int cost;
        public string saveKey;
        public float callDownSpeed;
        public bool sharedCallDown;
        Creeps creep;

        public IEnumerator reset;

        /// <summary>
        /// saveKey is the creep's enum name. A missing shop entry sets cost 0, which BuyThis treats
        /// as not for sale.
        /// </summary>
        public void Init(Creeps c, GameObject prefab, bool isActive = true)
		{
		    creep = c;
            saveKey = c.ToString();
			minionPrefab = prefab;
			icon.sprite = Resources.Load<Sprite>(string.Format("{0}/{1}", resourcesPath, c));
		    var shopRes = BalanceManager.ShopBalance.FirstOrDefault(x => x.Name == c.ToString());
		    if (shopRes != null)
		    {
		        cost = shopRes.HP;
		        costText.text = shopRes.HP.ToString();
		    }
		    else
		    {
		        cost = 0;
		        costText.text = "0";
		    }
			callDownSpeed = 300f;
            buyThisPanel.SetActive(!isActive);
        }

		public void SetActive()
		{
		    // A running cooldown is marked by a non-null reset, so presses during it are ignored.
		    if (reset != null)
		    {
		        return;
		    }

            if (sharedCallDown)
            {
                // Siblings are all CreepSlots under the parent, this one included.
                foreach (var cp in transform.parent.GetComponentsInChildren<CreepSlot>()) {
                    if (cp.sharedCallDown)
                    {
                        cp.filledPlace.fillAmount = 1;
                        cp.reset = cp.Reset();
                        cp.StartCoroutine(cp.reset);
                    }
                }
            }
			else
			{
			    filledPlace.fillAmount = 1;
			    reset = Reset();
			    StartCoroutine(reset);
			}

			MinionPlacing.Instance.TurnOn(minionPrefab); 
		}

		/// <summary>
		/// Drains the fill by deltaTime / callDownSpeed per frame, so with 300 a full bar empties
		/// in 300 seconds. Then it clears reset to allow the next summon.
		/// </summary>
		public IEnumerator Reset()
		{
			while(filledPlace.fillAmount > 0)
			{
				yield return null;
				filledPlace.fillAmount -= Time.deltaTime / callDownSpeed;
			}
            reset = null;
        }

        void OnEnable()
        {
            filledPlace.fillAmount = SaveController.GetKey<float>(saveKey, MySingleton.saveID);
            string time = SaveController.GetKey<string>(saveKey + "time", MySingleton.saveID);
            if (!string.IsNullOrEmpty(time))
            {
                var dataSave = System.DateTime.Parse(time);
                var saveTime = System.DateTime.Now - System.DateTime.Parse(SaveController.GetKey<string>(saveKey + "time", MySingleton.saveID));
                var saveTimeInSeconds = (float)saveTime.TotalSeconds;
                // Time passed while disabled counts too: a fill of 0.5 saved 90 seconds ago with
                // 300 gives 0.5 - 0.3 = 0.2. The saved text is parsed back with DateTime.Parse.
                filledPlace.fillAmount -= (saveTimeInSeconds / callDownSpeed);
            }

            if (filledPlace.fillAmount > 0)
            {
                if (reset != null)
                {
                    StopCoroutine(reset);
                }
                reset = Reset();
                StartCoroutine(reset);
            }
        }

        void OnDisable()
        {
            // Without a SaveController, nothing is saved and reset stays set.
            if (!SaveController.instance)
            {
                return;
            }
            SaveController.instance.WriteKey<float>(saveKey, filledPlace.fillAmount , MySingleton.saveID);
            SaveController.instance.WriteKey<string>(saveKey + "time", System.DateTime.Now.ToString(), MySingleton.saveID);
            reset = null;
        }

		void BuyThis()
		{
			if (cost == 0)
			{
				return;
			}
            Debug.Log(cost + "PlayerStats.instance.goldValue " + Wallet.Gold);
            if (!Wallet.CanBuy(cost))
            {
                ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.NotEnoughtMoney, null, null);
            }
            else
            {
                ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.ShopSure, () =>
                {
                    Wallet.Buy(cost);
                    MySingleton.Instance.googleAnalytics.SendEvent("System", "Buy Pet " + minionPrefab.name, "Buy", 1);
                    ErrorDialog.Instance.SetActive(false);
                    MinionsManager.Instance.AddCreep(creep, true);
                });
            }
        }
    }
}
