/*
 * Pooled scene view for a rotation-centre point. Init caches the label and renderers on first use,
 * shows the unselected colour, and copies the model's position and rotation onto the transform.
 * OnLoadPoint hooks the PointMoveAbility to RotateCenterPointController.SetPosition and gives the
 * model to SelectPointAbility. OnUnLoadPoint and DestoryView release them. SetHeight moves the
 * object vertically only.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
namespace FENVALIX.ExhibitionHall
{
    public class RotateCenterPointView : ABasePointView
    {
        public static string PrefabName
        {
            get { return "Items/Point/RotateCenterPointView"; }
        }

        //本体材质的颜色
        public Color selectedColor;
        public Color unSelectColor;

        private List<MeshRenderer> meshReader;
        public MeshRenderer arrowMesh;

        private TextMeshPro sortText;
        /// <summary>
        /// Unhooks moveAbility if OnLoadPoint set it, then returns the object to the pool.
        /// </summary>
        public override void DestoryView()
        {
            if (moveAbility != null)
                moveAbility.OnMoveAction -= (controller as RotateCenterPointController).SetPosition;
            MonoSingleton<PoolManager>.Instance.UnLoadItem(gameObject,true);
        }

        public override void Init()
        {
            // sortText serves as the first-run flag, so a view reused from the pool keeps its
            // cached label and renderer list.
            if(sortText==null){
                sortText=transform.GetComponentInChildren<TextMeshPro>();
                meshReader=new List<MeshRenderer>();
                MeshRenderer[] meshReaders=GetComponentsInChildren<MeshRenderer>();
                for (int i = 0; i < meshReaders.Length; i++)
                {
                    meshReader.Add(meshReaders[i]);
                }
            }
            InitAbility();
            UnSelectedStatus();
            // model must be assigned before Init, because position and rotation are read from it
            // here.
            SetPosition(model.position);
            SetRotation(model.rotation);
        }
        /// <summary>
        /// 初始化需要混入的组件
        /// </summary>
        public override void InitAbility()
        {

        }
        /// <summary>
        /// 在选中的时候回调
        /// </summary>
        public void OnLoadPoint()
        {
            // SelectPointAbility and PointMoveAbility must be on this object. Each call adds
            // another SetPosition handler, so pair it with one OnUnLoadPoint.
            selectAbility=gameObject.GetComponent<SelectPointAbility>();
            RotateCenterPointModel pointModel = controller.GetModel<RotateCenterPointModel>();
            (selectAbility as SelectPointAbility).model=pointModel;
            moveAbility = gameObject.GetComponent<PointMoveAbility>();
            moveAbility.OnMoveAction +=(controller as RotateCenterPointController).SetPosition;
            sortText.text=pointModel.sort.ToString();
        }
        /// <summary>
        /// 在取消选中的时候回调
        /// </summary>
        public void OnUnLoadPoint()
        {
            (selectAbility as SelectPointAbility).model=null;
            selectAbility=null;
            // There are no null checks, so this must follow an OnLoadPoint. A second call finds
            // moveAbility already null.
            moveAbility.OnMoveAction -= (controller as RotateCenterPointController).SetPosition;
            moveAbility=null;
        }
        /// <summary>
        /// 模型选中的时候设置
        /// </summary>
        public void SelectedStatus(){
            // Renderer.material gives each renderer its own material instance, so recolouring
            // affects only this point.
            for (int i =  0; i < meshReader.Count; i++)
            {
                meshReader[i].material.SetColor("_EmissionColor", selectedColor);
            }
            arrowMesh.material.SetColor("_EmissionColor", selectedColor);
        }

        /// <summary>
        /// 模型取消选中的时候设置
        /// </summary>
        public void UnSelectedStatus(){
            for (int i = 0; i < meshReader.Count; i++)
            {
                meshReader[i].material.SetColor("_EmissionColor", unSelectColor);
            }
            arrowMesh.material.SetColor("_EmissionColor", unSelectColor);
        }

        public void SetHeight(float value)
        {
            // Replaces only the y of the current position, e.g. (3, 0, 5) with 1.2 becomes (3,
            // 1.2, 5).
            gameObject.transform.position=gameObject.transform.position.SetY(value);
        }

        public void SetPosition(Vector3 pos)
        {
            gameObject.transform.position = pos;
        }

        public void SetRotation(Vector3 rot)
        {
            gameObject.transform.eulerAngles = rot;
        }

        public void SetSort(int sort)
        {
            // Shows the raw number, e.g. 2 as "2". Negative values are not cleared.
            sortText.text=sort.ToString();
        }
        public void SetStatus(int status) { }

        public void SetNetId(string netId) { }

        public void SetName(string name) { }

        public void SetCode(string code) { }

        public void SetAudio(long audioId, string audioType) { }

        public void SetNote(string note) { }

        public void SetColor(string color) { }

        public void SetScale(float scale)
        {
            // Uniform scale, e.g. 0.5 gives (0.5, 0.5, 0.5).
            gameObject.transform.localScale = Vector3.one * scale;
        }

        public void SetDelay(int delay) { }

        public void SetIsNoStop(int isNoStop) { }
    }
}
