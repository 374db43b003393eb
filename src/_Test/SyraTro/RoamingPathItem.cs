/*
 * One row in the camera-roaming path list, loaded from the pool by CameraRoamingUI. Init shows the
 * path name and a one-based index. Pointer enter highlights the background, the text and the index
 * badge; pointer exit or InitLocalColor restores the colors captured in Awake. A click saves the
 * camera transform info and asks the parent CameraRoamingUI to play this row's path. Mobile
 * platforms use the App prefab and App badge sprites.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace _Test.SyraTro
{
    public class RoamingPathItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        public ABasePathModel pathModel;
        public Color imgEnterColor;
        private Color imgExitColor;
        private Image img;
        public Color fontEnterColor;
        private Color fontExitColor;
        public Text indexText;
        public Text pathInfoText;
        public Sprite choosedSp;
        public Sprite normalSp;

        public Sprite choosedSpApp;
        public Sprite normalSpApp;
        public Image indexParentImg;

        private CameraRoamingUI cameraRoamingUI;
        public static string PrefabName
        {
            get
            {
                // The prefab path is chosen by platform each time it is read.
                return ExhibitionHallTool.IsMobilePlat ? "Items/RoamingPathItemAPP" : "Items/RoamingPathItem";
            }
        }

        private RectTransform rectTransform;

        private void Awake()
        {
            img = GetComponent<Image>();
            // The normal colors are whatever the prefab has at Awake. fontExitColor is taken from
            // indexText but restored onto pathInfoText.
            imgExitColor = img.color;
            fontExitColor = indexText.color;
            cameraRoamingUI = GetComponentInParent<CameraRoamingUI>();
            rectTransform = GetComponent<RectTransform>();
        }
        public void InitLocalColor()
        {
            img.color = imgExitColor;
            pathInfoText.color = fontExitColor;
            indexParentImg.sprite = normalSp;
            // The normal sprite is set first, then replaced on mobile.
            if(ExhibitionHallTool.IsMobilePlat) indexParentImg.sprite = normalSpApp;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            pathInfoText.color = fontEnterColor;
            img.color = imgEnterColor;
            indexParentImg.sprite = choosedSp;
            if (ExhibitionHallTool.IsMobilePlat) indexParentImg.sprite = choosedSpApp;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            InitLocalColor();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Looked up again here in case the Awake lookup found no CameraRoamingUI parent.
            if (cameraRoamingUI == null)
            {
                cameraRoamingUI = GetComponentInParent<CameraRoamingUI>();
            }

            // Camera info is saved before SelectPath starts playback.
            GameManager.Instance.SaveCameraTransInfo();
            cameraRoamingUI.SelectPath(pathModel);
        }

        public void Init(ABasePathModel pathModel, int _index)
        {
            indexText.text = (_index + 1).ToString();
            pathInfoText.text = pathModel.name;
            this.pathModel = pathModel;
            // Scale is reset to one because SetParent keeps world scale when the row is attached
            // to the list.
            rectTransform.localScale = Vector3.one;
        }

        public void UnLoad()
        {
            MonoSingleton<PoolManager>.Instance.UnLoadItem(gameObject, true);
        }
    }
}
