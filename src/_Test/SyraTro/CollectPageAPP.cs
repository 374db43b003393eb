/*
 * Lists the signed-in user's collected items in three tabs: sites, platform elements and the
 * user's own elements. A toggle click or `Show` calls `ShowListByType`, which puts up the mask
 * page and requests the collect list for that type. On the reply it hides the mask, replaces
 * `collectBackVOList` and rebuilds the pooled row items in `CreateList`. Each row gets this page
 * through `Init`, and rows are tracked in `itemList` so that `ClearList` can return them to the
 * pool on every rebuild and on `Hide`.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class CollectPageAPP : BasePage
    {
        public const string PageName = "CollectPageAPP";

        public Toggle siteTog;
        public Button returnBtn;

        public Color blackColor;

        public Text siteText;
        public Text elementText;
        public Transform itemParentTra;

        /// <summary>
        /// Values are sent as the integer type code of the collect list request, so they must match
        /// the server's numbering: 1 sites, 2 elements, 3 own elements.
        /// </summary>
        private enum DataType
        {
            Site = 1,
            Element = 2,
            MyElement = 3
        }

        /// <summary>
        /// Holds the records of the last reply only; it is cleared and refilled each time a list
        /// arrives, and `CreateList` builds one row per record.
        /// </summary>
        private List<FENVALIX.ExhibitionHall.CollectBackVO> collectBackVOList = new List<FENVALIX.ExhibitionHall.CollectBackVO>();

        /// <summary>
        /// Rows currently on screen; every entry came from the pool and is handed back through
        /// `UnLoad` in `ClearList`.
        /// </summary>
        private List<CollectItemBase> itemList = new List<CollectItemBase>();

        /// <summary>
        /// Only `NORMAL_TYPE` is passed to the request; `FAILURE_TYPE` is declared beside it as the
        /// other value of that argument.
        /// </summary>
        private const int FAILURE_TYPE = 0;
        private const int NORMAL_TYPE = 1;

        public Toggle[] toggles;

        public Text nullText;

        /// <summary>
        /// Unloads every tracked row before emptying the list, so rows are returned to the pool
        /// rather than just dropped from tracking.
        /// </summary>
        private void ClearList()
        {
            foreach (var item in itemList)
            {
                item.UnLoad();
            }
            itemList.Clear();
        }


        // Start is called before the first frame update
        public void Start()
        {
            // Tabs are wired with a PointerClick trigger rather than `onValueChanged`, so the
            // handler receives the clicked GameObject and can switch on its name.
            returnBtn.onClick.AddListener(Hide);
            foreach (var m_Toggle in toggles)
            {
                EventTriggerHelper.AddTrigger(m_Toggle.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick,
                    OnToggleClicked);
            }
        }

        public override void Show(object args, System.Action<object> action)
        {
            gameObject.SetActive(true);
            toggles[0].isOn = true; // 默认选中
            var eventData = new UnityEngine.EventSystems.BaseEventData(UnityEngine.EventSystems.EventSystem.current);
            eventData.selectedObject = toggles[0].gameObject; // 模拟点击第一个Toggle
            // Opens on the own-elements list; label colours are not touched here, only in
            // `OnToggleClicked`.
            ShowListByType(DataType.MyElement);
        }

        public override void Hide()
        {
            // Rows are unloaded before deactivation so a later `Show` starts from an empty
            // container.
            ClearList();
            gameObject.SetActive(false);
        }

        private void OnToggleClicked(UnityEngine.EventSystems.BaseEventData eventData)
        {
            foreach (var m_Toggle in toggles)
            {
                // Every tab label is reset to black and then only the clicked one turned white;
                // this assumes each toggle and the clicked object have a `Text` child.
                m_Toggle.transform.GetComponentInChildren<Text>().color =Color.black;
            }
            eventData.selectedObject.GetComponentInChildren<Text>().color=Color.white;
            // Dispatch uses the GameObject names in the scene; a click on an object with any other
            // name recolours the labels but loads no list.
            switch (eventData.selectedObject.name)
            {
                case "siteToggle":
                    ShowListByType(DataType.Site);
                    break;
                case "elementToggle":
                    ShowListByType(DataType.Element);
                    break;
                case "myElementToggle":
                    ShowListByType(DataType.MyElement);
                    break;
            }
        }

        private void ShowListByType(DataType dataType)
        {
            // The mask stays up until the reply arrives and is unloaded in the callback.
            PageManager.Instance.LoadPage(UIMaskPage.PageName);
            FENVALIX.ExhibitionHall.NetApiFactory.GetFactor<FENVALIX.ExhibitionHall.CollectSiteElementNetApi>()
                .GetCollectList((int) dataType, NORMAL_TYPE, (FENVALIX.ExhibitionHall.CollectListBackVO dataList) =>
                    {
                        PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                        collectBackVOList.Clear();
                        collectBackVOList.AddRange(dataList.records);
                        CreateList(dataType);
                        // The empty-state text is shown exactly when the reply held zero records.
                        nullText.gameObject.SetActive(collectBackVOList.Count == 0);
                    }
                );
        }
        
        // 删除条目
        public void RemoveItem(FENVALIX.ExhibitionHall.CollectBackVO collectVO)
        {
            // 先从 list 中找出需要删除的项，然后再从 list 中移除
            var removeCollectVO = itemList.Find((item) => item.collectBackVO.collectId == collectVO.collectId);
            // Only drops the row from tracking; with no matching `collectId`, `Find` returns null
            // and `Remove` removes nothing.
            itemList.Remove(removeCollectVO);
        }

        private void CreateList(DataType dataType)
        {
            // Clearing first means switching tabs replaces the rows instead of appending to them.
            ClearList();
            foreach (var collectBackVO in collectBackVOList)
            {
                CollectItemBase item = null;
                // Each enum value maps to its own prefab and row class, so for the three declared
                // values `item` is always set before use below.
                switch (dataType)
                {
                    case DataType.Site:
                        item = FENVALIX.ExhibitionHall.MonoSingleton<FENVALIX.ExhibitionHall.PoolManager>.Instance.LoadItem<CollectSiteAPPItem>(CollectSiteAPPItem.PrefabName);
                        (item as CollectSiteAPPItem).Init(this, collectBackVO);
                        break;
                    case DataType.Element:
                        item = FENVALIX.ExhibitionHall.MonoSingleton<FENVALIX.ExhibitionHall.PoolManager>.Instance.LoadItem<CollectElementAPPItem>(CollectElementAPPItem.PrefabName);
                        (item as CollectElementAPPItem).Init(this, collectBackVO);
                        break;
                    case DataType.MyElement:
                        item = FENVALIX.ExhibitionHall.MonoSingleton<FENVALIX.ExhibitionHall.PoolManager>.Instance.LoadItem<CollectMyElementItem>(CollectMyElementItem.PrefabName);
                        (item as CollectMyElementItem).Init(this, collectBackVO);
                        break;
                }

                // The pooled item is reparented and its local scale and position are reset, so it
                // lays out the same regardless of where it was before.
                item.transform.SetParent(itemParentTra);
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                itemList.Add(item);
            }
        }
    }
}
