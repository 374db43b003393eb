/*
 * View for a moving point with two modes chosen by platform. On Windows it is an editable marker:
 * the mesh, collider, arrow and sort number stay visible, highlighting works, and drags reach the
 * controller's SetPosition. Elsewhere OnLoadPoint hides that marker and shows the attached
 * XWPointPartical effect instead. In that mode selection is handled on the effect, and a second
 * collider is placed at the model's camera position. Several setters return early off Windows, and
 * OnUnLoadPoint and DestoryView tolerate OnLoadPoint never having run.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 点位视图基类;
    /// </summary>
    public class XWPointView : ABasePointView
    {
        public Color selectedColor;
        public Color unSelectColor;
        /// <summary>
        /// Second collider used only off Windows; it is moved to the camera position and parented
        /// to the effect.
        /// </summary>
        public BoxCollider secondBoxC;
        public static string PrefabName = "Items/Point/XWPointView";
        private List<MeshRenderer> meshReader;
        public MeshRenderer arrowMesh;
        private TMPro.TextMeshPro sortText;
        /// <summary>
        /// Effect child, active only off Windows.
        /// </summary>
        public XWPointPartical xwPointPartical;

        /// <summary>
        /// Unsubscribes only if the Windows branch of OnLoadPoint left a move ability attached,
        /// then returns the object to the pool.
        /// </summary>
        public override void DestoryView()
        {
            if (moveAbility != null)
            {
                moveAbility.OnMoveAction -= (controller as XWPointController).SetPosition;
            }
            MonoSingleton<PoolManager>.Instance.UnLoadItem(this.gameObject);
        }

        public override void Init()
        {
            // sortText marks the cache as filled, so a pooled object reused later skips the child
            // search.
            if (sortText == null)
            {
                sortText = transform.GetComponentInChildren<TMPro.TextMeshPro>();

                meshReader = new List<MeshRenderer>();
                MeshRenderer[] meshRenders = GetComponentsInChildren<MeshRenderer>();
                for (int i = 0; i < meshRenders.Length; i++)
                {
                    meshReader.Add(meshRenders[i]);
                }
            }
            InitAbility();
            UnSelectedStatus();
        }

        public void SetEffectActive(bool isDisplay)
        {
            // Toggles only the particle systems; the effect object's own active state is set in
            // OnLoadPoint.
            xwPointPartical.Show(isDisplay);
        }

        /// <summary>
        /// 初始化功能性组件;
        /// </summary>
        public override void InitAbility()
        {
        }

        /// <summary>
        /// 加载点位时;
        /// </summary>
        public void OnLoadPoint()
        {
            // Reads the model through the controller, so controller must be set before
            // OnLoadPoint.
            XWPointModel model = controller.GetModel<XWPointModel>();
            // Sets world y to effectHeight times 0.001 before either branch runs; for example,
            // 1500 gives 1.5.
            Vector3 fixedPos = transform.position.SetY(model.effectHeight*0.001f);
            transform.position = fixedPos;
            // Off Windows the point acts as a particle effect, and the return below skips the move
            // ability and the sort label.
            if (!ExhibitionHallTool.IsWindowsPlatform)
            {
                xwPointPartical.Init(this, model);
                // The ability is added if the effect does not already carry one, so selection
                // works on the effect object.
                selectAbility = xwPointPartical.GetComponent<SelectPointAbility>();
                if(selectAbility == null)
                {
                    selectAbility = xwPointPartical.gameObject.AddComponent<SelectPointAbility>();
                }
                (selectAbility as SelectPointAbility).model = model;
                GetComponent<MeshRenderer>().enabled = false;
                GetComponent<BoxCollider>().enabled = false;
                // Transform.Find returns null when the child is missing, so pointArrow and num
                // must be direct children or these lines throw.
                transform.Find("pointArrow").gameObject.SetActive(false);
                transform.Find("num").gameObject.SetActive(false);
                xwPointPartical.gameObject.SetActive(true);
                secondBoxC.gameObject.SetActive(true);
                // The collider is detached, placed at the camera position in world space, then
                // parented to the effect, which keeps that world position under the effect.
                secondBoxC.transform.SetParent(null);
                secondBoxC.transform.position = model.GetCameraPosition();
                secondBoxC.transform.SetParent(xwPointPartical.transform);
                return;
            }
            // Taken from the prefab, not added; without a PointMoveAbility the subscription below
            // throws.
            moveAbility = gameObject.GetComponent<PointMoveAbility>();
            // Each load without an unload adds another handler.
            moveAbility.OnMoveAction += (controller as XWPointController).SetPosition;
            sortText.text = model.sort.ToString();

            selectAbility = gameObject.GetComponent<SelectPointAbility>();
            if (selectAbility == null)
            {
                selectAbility = gameObject.AddComponent<SelectPointAbility>();
            }
            (selectAbility as SelectPointAbility).model = model;
            GetComponent<MeshRenderer>().enabled = true;
            GetComponent<BoxCollider>().enabled = true;
            transform.Find("pointArrow").gameObject.SetActive(true);
            transform.Find("num").gameObject.SetActive(true);
            // Each branch sets every part it touches both ways, so the result does not depend on
            // the prefab's saved state.
            xwPointPartical.gameObject.SetActive(false);
            secondBoxC.gameObject.SetActive(false);
        }

        /// <summary>
        /// 卸载点位时;
        /// </summary>
        public void OnUnLoadPoint()
        {
            // Both checks allow an unload without a prior load, or a second unload.
            if (selectAbility != null)
            {
                (selectAbility as SelectPointAbility).model = null;
                selectAbility = null;
            }
            if (moveAbility != null)
            {
                moveAbility.OnMoveAction -= (controller as XWPointController).SetPosition;
                moveAbility = null;
            }
        }
        public void SelectedStatus()
        {
            // Off Windows highlighting is skipped entirely, so the UnSelectedStatus call in Init
            // does nothing there.
            if (!ExhibitionHallTool.IsWindowsPlatform)
            {
                return;
            }
            for (int i = 0; i < meshReader.Count; i++)
            {
                meshReader[i].material.SetColor("_EmissionColor", selectedColor);
            }
            // arrowMesh is recoloured separately from meshReader, so it must be assigned on the
            // prefab.
            arrowMesh.material.SetColor("_EmissionColor", selectedColor);
        }
        public void UnSelectedStatus()
        {
            if (!ExhibitionHallTool.IsWindowsPlatform)
            {
                return;
            }
            for (int i = 0; i < meshReader.Count; i++)
            {
                meshReader[i].material.SetColor("_EmissionColor", unSelectColor);
            }
            arrowMesh.material.SetColor("_EmissionColor", unSelectColor);
        }
        /// <summary>
        /// 设置伤员;
        /// </summary>
        /// <param name="value"></param>
        public void SetUsed(bool value)
        {
        }
        /// <summary>
        /// 设置位置;
        /// </summary>
        /// <param name="pos"></param>
        public void SetPosition(Vector3 pos)
        {
            gameObject.transform.position = pos;
        }
        /// <summary>
        /// 设置旋转角度;
        /// </summary>
        /// <param name="rot"></param>
        public void SetRotation(Vector3 rot)
        {
            // rot is Euler angles in degrees.
            gameObject.transform.eulerAngles = rot;
        }
        /// <summary>
        /// 设置排序;
        /// </summary>
        /// <param name="sort"></param>
        public void SetSort(int sort)
        {
            if (!ExhibitionHallTool.IsWindowsPlatform)
            {
                return;
            }
            // A negative sort clears the label instead of showing the number.
            if (sort < 0)
            {
                sortText.text = string.Empty;
                return;
            }
            sortText.text = sort.ToString();
        }
        /// <summary>
        /// 设置状态;
        /// </summary>
        /// <param name="status"></param>
        public void SetStatus(int status)
        {
        }
        /// <summary>
        /// 设置服务端的网络id;
        /// </summary>
        /// <param name="netId"></param>
        public void SetNetId(string netId)
        {

        }
        /// <summary>
        /// 设置名称;
        /// </summary>
        /// <param name="name"></param>
        public void SetName(string name)
        {
        }
        /// <summary>
        /// 设置编码;
        /// </summary>
        /// <param name="code"></param>
        public void SetCode(string code)
        {
        }
        /// <summary>
        /// 设置音频;
        /// </summary>
        /// <param name="audioId"></param>
        public void SetAudio(long audioId, string audioType)
        {
        }
        /// <summary>
        /// 设置备注;
        /// </summary>
        /// <param name="note"></param>
        public void SetNote(string note)
        {
        }
        /// <summary>
        /// 设置颜色;
        /// </summary>
        /// <param name="color"></param>
        public void SetColor(string color)
        {
        }
        /// <summary>
        /// 设置缩放;
        /// </summary>
        /// <param name="scale"></param>
        public void SetScale(float scale)
        {
            // Ignored off Windows, where the effect sizes itself from the model radius in
            // XWPointPartical.Init.
            if (!ExhibitionHallTool.IsWindowsPlatform)
            {
                return;
            }
            this.gameObject.transform.localScale = Vector3.one * scale;
        }
        /// <summary>
        /// 设置延时;
        /// </summary>
        /// <param name="delay"></param>
        public void SetDelay(int delay)
        {
        }

        /// <summary>
        /// 设置漫游跳转;
        /// </summary>
        /// <param name="isNoStop"></param>
        public void SetIsNoStop(int isNoStop)
        {
        }

        /// <summary>
        /// 设置点位的显示状态;
        /// </summary>
        /// <param name="value"></param>
        public void SetDisplayView(bool value)
        {
        }
        /// <summary>
        /// 设置半径;
        /// </summary>
        /// <param name="radius"></param>
        public void SetRadius(float radius)
        {
        }
    }
}
