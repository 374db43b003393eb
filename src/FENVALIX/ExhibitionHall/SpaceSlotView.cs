/*
 * Shows one exhibition space as a clickable, tinted slot with a name label, and loads the space's
 * site model into it. Init names the view from the model id, downloads the site asset bundle,
 * places its prefab under this view and keeps the prefab's camera switched off as the source for
 * cameraPos and cameraRot. It then applies the panorama, hides the slot and announces completion
 * through NotificationCenter. Clicks go to the SpaceSlotController, and the tint, label and show
 * or hide methods are called from outside to reflect selection and visibility.
 */
using FENVALIX.Common;
using FENVALIX.SELVELIA.Utility;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

#pragma warning disable 0414
#pragma warning disable 0649

#pragma warning disable CS1998

namespace FENVALIX.ExhibitionHall
{
    public class SpaceSlotView : SlotViewBase, IPointerDownHandler
    {
        /// <summary>
        /// Tints for the slot's own renderer, all at half alpha: grey when idle, red when selected,
        /// blue when marked for sync loading. SetSpaceSelected and SetSpaceSyncLoadSelected both
        /// fall back to the grey one.
        /// </summary>
        private Color normalStateColor = new Color(0.2f, 0.2f, 0.2f, 0.5f);
        private Color selectedStateColor = new Color(1, 0, 0, 0.5f);
        private Color syncLoadSelectColor = new Color(0, 0, 1, 0.5f);

        public GameObject currentSiteModel;
        

        public Camera selfCamera;

        /// <summary>
        /// Until the site bundle has loaded, or when the site prefab holds no camera, selfCamera is
        /// null and the position comes from the controller model's position with SetY(1.7f)
        /// applied.
        /// </summary>
        public Vector3 cameraPos
        {
            get
            {
                if (selfCamera != null)
                {
                    return selfCamera.transform.position;
                }
                else
                {
                    return controller.model.position.SetY(1.7f);
                }
            }
        }

        /// <summary>
        /// Pairs with cameraPos: the site camera's Euler angles, or a zero rotation when there is
        /// no camera.
        /// </summary>
        public Vector3 cameraRot
        {
            get
            {
                if (selfCamera != null)
                {
                    return selfCamera.transform.eulerAngles;
                }
                else
                {
                    return Vector3.zero;
                }
            }
        }

        private TextMeshPro spaceNameText;

        /// <summary>
        /// Notification names sent through NotificationCenter during Init. Done carries this view,
        /// error carries the view name joined to the error text, and progress carries the raw
        /// progress value.
        /// </summary>
        public static string ON_SPACE_LOAD_DONE = "on_space_load_done";
        public static string ON_SPACE_LOAD_ERROR = "on_space_load_error";
        public static string ON_SPACE_LOAD_PROGRESS = "on_space_load_progress";

        public override void Init()
        {
            var model = controller.GetModel<SpaceSlotModel>();
            name = "spaceView_" + model.id.ToString();

            spaceNameText = GetComponentInChildren<TextMeshPro>();
            spaceNameText.text = model.name;

            // The bundle is requested by the file-name part of the asset URL, so a URL ending in
            // "/hall01" gives hall01, and the prefab inside is loaded under that same name plus
            // ".Prefab".
            var abName = Path.GetFileName(model.siteModelBackVO.assetUrl);
            QJDownloader.LoadAssetBundle(UrlHelper.GetModelUrl(abName,"prod", "https://resources.example"), model.siteModelBackVO.version, (ab) =>
            {
                string sName = abName;

                GameObject go = ab.LoadAsset<GameObject>(sName + ".Prefab");
                currentSiteModel = Instantiate(go);
                // Position is set before SetParent, which keeps world position, so the model lands
                // at the slot's X and Z with Y at 0. Rotation is set after parenting so that it
                // matches this view.
                currentSiteModel.transform.position = model.position.SetY(0);
                currentSiteModel.transform.SetParent(transform);
                currentSiteModel.transform.localRotation = Quaternion.identity;
                //获取相机
                selfCamera = currentSiteModel.GetComponentInChildren<Camera>();
                // The prefab's camera is used only as a pose for cameraPos and cameraRot, so it is
                // switched off rather than left rendering.
                if (selfCamera != null)
                {
                    selfCamera.gameObject.SetActive(false);
                }
                Debug.Log(model.panoImgUrl);
                // The panorama lookup searches this view's child renderers, so it must run after
                // the site model has been parented here.
                SetPanoImg(model.panoImgUrl);
                // The slot starts hidden, and with its collider disabled, clicks cannot reach
                // OnPointerDown until ShowView runs.
                HideView();
                NotificationCenter.Instance.SendNotification(ON_SPACE_LOAD_DONE, this);


                // Unload(false) releases the bundle but keeps the instantiated model and the
                // assets it uses.
                ab.Unload(false);

            }, (error) =>
            {
                NotificationCenter.Instance.SendNotification(ON_SPACE_LOAD_ERROR, name + error);

            }, (progress) =>
            {
                NotificationCenter.Instance.SendNotification(ON_SPACE_LOAD_PROGRESS, progress);
            });
        }

        public override void DestroyView()
        {
            Destroy(gameObject);
        }

        public override void InitAbility()
        {
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            (controller as SpaceSlotController).OnViewClick();
        }

        public void SetSpaceSelected(bool isSelected)
        {
            if (!isSelected)
            {
                // Reading Renderer.material gives this renderer its own material instance, so the
                // tint does not spread to other slots that share the asset.
                GetComponent<Renderer>().material.color = normalStateColor;
            }
            else
            {
                GetComponent<Renderer>().material.color = selectedStateColor;
            }

        }

        public void SetSpaceSyncLoadSelected(bool isSelected)
        {
            if (isSelected)
            {
                GetComponent<Renderer>().material.color = syncLoadSelectColor;
            }
            else
            {
                GetComponent<Renderer>().material.color = normalStateColor;
            }
        }

        public void SetSpaceName(string _name)
        {
            spaceNameText.text = _name;
        }

        public void ShowView()
        {
            GetComponent<Renderer>().enabled = true;
            GetComponent<Collider>().enabled = true;
            spaceNameText.gameObject.SetActive(true);
        }

        public void HideView()
        {
            GetComponent<Renderer>().enabled = false;
            GetComponent<Collider>().enabled = false;
            spaceNameText.gameObject.SetActive(false);

        }
        /// <summary>
        /// 设置空间展厅外包的全景展示
        /// </summary>
        /// <param name="url"></param>
        public void SetPanoImg(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            Debug.Log(ExhibitionHallConst.RESOURCES_URL + url);
            QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + url, (texture) =>
             {
                 var trans = transform.GetComponentsInChildren<MeshRenderer>().ToList();

                 // Only a child MeshRenderer named exactly "VR_360" receives the texture. If there
                 // is none, the downloaded texture is not applied anywhere.
                 var panoRenderer = trans.Find(ms => ms.name == "VR_360");
                 Debug.Log(panoRenderer);

                 if (panoRenderer != null)
                 {
                     panoRenderer.material.SetTexture("_MainTex", texture);
                     panoRenderer.material.SetFloat("_Rotation", 90);
                 }
             });
        }
    }
}
