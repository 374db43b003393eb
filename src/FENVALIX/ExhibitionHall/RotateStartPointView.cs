/*
 * View for a rotation start point taken from a PoolManager pool. Init caches the child text and
 * renderers once per pooled object, then resets the highlight and applies the model's position and
 * rotation. OnLoadPoint and OnUnLoadPoint work as a pair. The first picks up the
 * SelectPointAbility and PointMoveAbility already on the object and routes moves to the
 * controller's SetPosition; the second detaches them. DestoryView drops that subscription if it is
 * still held and hands the object back to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 起始点;
    /// </summary>
    public class RotateStartPointView : ABasePointView
    {
        /// <summary>
        /// Emission colours used by SelectedStatus and UnSelectedStatus.
        /// </summary>
        public Color selectedColor;
        public Color unSelectColor;
        /// <summary>
        /// Every MeshRenderer on this object and its children, filled once in Init.
        /// </summary>
        private List<MeshRenderer> meshReader;
        public MeshRenderer arrowMesh;
        private TMPro.TextMeshPro sortText;
        public static string PrefabName
        {
            get { return "Items/Point/RotateStartPointView"; }
        }
        public override void DestoryView()
        {
            if (moveAbility != null)
                moveAbility.OnMoveAction -= (controller as RotateStartPointController).SetPosition;
            MonoSingleton<PoolManager>.Instance.UnLoadItem(this.gameObject);
        }

        public override void Init()
        {
            // sortText doubles as the cache flag, so a reused pooled object skips the child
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
            // UnSelectedStatus needs meshReader and arrowMesh, so the cache step must run first.
            InitAbility();
            UnSelectedStatus();
            SetPosition(model.position);
            SetRotation(model.rotation);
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
            // Both abilities are expected on the prefab. GetComponent does not add them, so a
            // missing one makes the lines below throw.
            selectAbility = gameObject.GetComponent<SelectPointAbility>();
            RotateStartPointModel model = controller.GetModel<RotateStartPointModel>();
            (selectAbility as SelectPointAbility).model = model;
            moveAbility = gameObject.GetComponent<PointMoveAbility>();
            // Calling OnLoadPoint twice without OnUnLoadPoint adds the handler twice, and a single
            // unsubscribe then leaves one behind.
            moveAbility.OnMoveAction += (controller as RotateStartPointController).SetPosition;
            // The sort label is set from the model here; SetSort changes it later.
            sortText.text = model.sort.ToString();
        }

        /// <summary>
        /// 卸载点位时;
        /// </summary>
        public void OnUnLoadPoint()
        {
            (selectAbility as SelectPointAbility).model = null;
            selectAbility = null;
            // moveAbility is cleared after unsubscribing so that DestoryView does not unsubscribe
            // again.
            moveAbility.OnMoveAction -= (controller as RotateStartPointController).SetPosition;
            moveAbility = null;
        }
        public void SelectedStatus()
        {
            for (int i = 0; i < meshReader.Count; i++)
            {
                // Renderer.material gives each renderer its own material instance, so the colour
                // change does not reach other points sharing the material.
                meshReader[i].material.SetColor("_EmissionColor", selectedColor);
            }
            arrowMesh.material.SetColor("_EmissionColor", selectedColor);
        }
        public void UnSelectedStatus()
        {
            for (int i = 0; i < meshReader.Count; i++)
            {
                meshReader[i].material.SetColor("_EmissionColor", unSelectColor);
            }
            arrowMesh.material.SetColor("_EmissionColor", unSelectColor);
        }
        /// <summary>
        /// 设整高度;
        /// </summary>
        /// <param name="value"></param>
        public void SetHeight(float value)
        {
            // Moves only the world y while x and z stay put; for example, (2, 0.5, 3) with value 1
            // becomes (2, 1, 3).
            Vector3 setPos = gameObject.transform.position.SetY(value);
            gameObject.transform.position = setPos;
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
            // rot is Euler angles in degrees, not a quaternion.
            gameObject.transform.eulerAngles = rot;
        }
        /// <summary>
        /// 设置排序;
        /// </summary>
        /// <param name="sort"></param>
        public void SetSort(int sort)
        {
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
            // Uniform scale: value 2 gives localScale (2, 2, 2).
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

    }
}
