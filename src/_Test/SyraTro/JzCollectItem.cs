/*
 * A pooled row on MyCollectPage that holds an id and a reference to its page. Hovering tints the
 * row's Image gray and reveals the preview button; leaving restores white and hides it again.
 * UnLoad returns the GameObject to PoolManager.
 */
using RALNOZA.Manager.Net;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class JzCollectItem : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
    {
        private MyCollectPage _page;
        public static string PrefabName = "Items/JzCollectItem";
        public int jzid;
        public Button previewJzBtn;
        public Button deleteJzBtn;
        private void Awake()
        {
            previewJzBtn.onClick.AddListener(OnClickPreviewBtn);
            deleteJzBtn.onClick.AddListener(OnClickDeleteBtn);
            // Starts hidden so the preview button only appears while the pointer is over the row.
            previewJzBtn.gameObject.SetActive(false);
        }

        private void OnClickDeleteBtn()
        {
            
        }

        private void OnClickPreviewBtn()
        {
            
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Requires an Image on the same GameObject; it is fetched again on every enter and
            // exit.
            GetComponent<Image>().color = Color.gray;
            previewJzBtn.gameObject.SetActive(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            GetComponent<Image>().color = Color.white;
            previewJzBtn.gameObject.SetActive(false);
        }

        public void Init(int id, MyCollectPage page)
        {
            _page = page;
            jzid = id;
        }

        public void UnLoad()
        {
            PoolManager.Instance.UnLoadItem(gameObject,true);
        }
    }
}
