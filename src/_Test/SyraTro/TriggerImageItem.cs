/*
 * UI marker for a TriggerModel that reacts to the pointer. Entering swaps to the chosen sprite and
 * plays the item's audio. Leaving swaps back, unloads the tip page and stops the sound. Clicking
 * hands the model to CommodityLinkType. Init must set the model first, because all three handlers
 * read it.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class TriggerImageItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        public static string PrefabName = "Items/TriggerImageItem";

        public TriggerModel commodityModel;

        public Sprite choosedSp;
        public Sprite normalSp;

        private RectTransform rectTra;
        private Color colorTrigger;
        /// <summary>
        /// Cached in Awake; it is the same Image that GetComponent&lt;Image&gt;() returns in the
        /// size handlers, which set its sprite and colour.
        /// </summary>
        private Image img;

        private void Awake()
        {
            rectTra = transform.GetComponent<RectTransform>();
            img = GetComponent<Image>();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            OnChangeBigger();
            CommodityPlaySound(commodityModel);
        }

        void CommodityPlaySound(TriggerModel com)
        {
            commodityModel = com;
            // An elementId of 0 marks a plain item: its audioId plays with "user" and TopUITipPage
            // opens with the model. Otherwise, the element's price audio URL is fetched for the
            // current currency and played when it arrives.
            if (com.elementId == 0)
            {
                AudioManager.Instance.PlaySound(com.audioId, "user");
                PageManager.Instance.LoadPage(TopUITipPage.PageName, com);
            }
            else
            {
                NetApiFactory.GetFactor<ElementNetApi>().GetElementPriceAudio(commodityModel.elementId, GameManager.Instance.currency.code, 
                    (url)=>
                    {
                        AudioManager.Instance.PlaySound(url);
                    });
            }
        }
       

        void NormalLoadCommodity(TriggerModel _commodityModel)
        {
            this.commodityModel = _commodityModel;

        }

        void ElementLoadCommodity(TriggerModel _commodityModel)
        {
            this.commodityModel = _commodityModel;
        }


        public void OnChangeBigger()
        {
            GetComponent<Image>().sprite = choosedSp;
            // Both states take their colour from iconColor, so only the sprite tells chosen from
            // normal.
            img.color = ExhibitionHallTool.GetColorByString(commodityModel.iconColor);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // The tip page is unloaded even for element items, which never loaded it.
            PageManager.Instance.UnLoadPage(TopUITipPage.PageName);
            OnChangeSmaller();
        }

        public void OnChangeSmaller()
        {
            GetComponent<Image>().sprite = normalSp;
            img.color = ExhibitionHallTool.GetColorByString(commodityModel.iconColor);
            AudioManager.Instance.StopSound();
        } 

        public void Init(TriggerModel _commodityModel)
        {
            // A null model is ignored, and the previous model stays in place.
            if (_commodityModel == null)
            {
                return;
            }

            this.commodityModel = _commodityModel;
            if (commodityModel.elementId == 0)
            {
                NormalLoadCommodity(commodityModel);
            }
            else
            {
                ElementLoadCommodity(commodityModel);
            }
        }

        public void Unload()
        {
            // This only returns the object to PoolManager; commodityModel is kept until the next
            // Init.
            MonoSingleton<PoolManager>.Instance.UnLoadItem(gameObject);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            CommodityLinkType.Instance.LinkTypeTo(commodityModel);
        }
    }
}
