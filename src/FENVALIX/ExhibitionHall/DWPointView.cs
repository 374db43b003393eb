/*
 * Pooled scene view for a DW point. Init caches the label and renderers once and shows the
 * unselected colour. OnLoadPoint hooks the PointMoveAbility to DWPointController.SetPosition and
 * hands the model to SelectPointAbility. OnUnLoadPoint and DestoryView undo that wiring. Colour,
 * sort-label and scale updates only run where ExhibitionHallTool.IsWindowsPlatform is true.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
namespace FENVALIX.ExhibitionHall
{
    public class DWPointView : ABasePointView
    {
        public static string PrefabName = "Items/Point/DWPointView";

        //本体材质的颜色
        public Color selectedColor;
        public Color unSelectColor;

        /// <summary>
        /// Filled once in Init with the MeshRenderers found on active parts of this object and its
        /// children. SelectedStatus and UnSelectedStatus recolour each of them.
        /// </summary>
        private List<MeshRenderer> meshReader;
        public MeshRenderer arrowMesh;

        private TextMeshPro sortText;

        /// <summary>
        /// Removes the move handler, if OnLoadPoint set one, before handing the object back to the
        /// pool.
        /// </summary>
        public override void DestoryView()
        {
            if (moveAbility != null)
                moveAbility.OnMoveAction -= (controller as DWPointController).SetPosition;
            MonoSingleton<PoolManager>.Instance.UnLoadItem(gameObject,true);
        }

        public override void Init()
        {
            // sortText doubles as a first-run flag, so a view taken back from the pool keeps its
            // cached label and renderer list instead of collecting them again.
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
            // A reused object therefore starts with the unselected emission colour even if it was
            // selected before it went back to the pool.
            UnSelectedStatus();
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
            // PointMoveAbility, SelectPointAbility, MeshRenderer, BoxCollider and the children
            // pointArrow and num must exist for this to complete. Each call adds one more
            // SetPosition handler, so pair every call with one OnUnLoadPoint.
            DWPointModel pointModel = controller.GetModel<DWPointModel>();
            moveAbility = gameObject.GetComponent<PointMoveAbility>();
            moveAbility.OnMoveAction +=(controller as DWPointController).SetPosition;
            sortText.text=pointModel.sort.ToString();
            selectAbility=gameObject.GetComponent<SelectPointAbility>();
            (selectAbility as SelectPointAbility).model=pointModel;

            // Turns the body, collider, arrow and number label on, so the loaded point is visible
            // and can be hit by raycasts.
            gameObject.GetComponent<MeshRenderer>().enabled=true;
            gameObject.GetComponent<BoxCollider>().enabled=true;
            transform.Find("pointArrow").gameObject.SetActive(true);
            transform.Find("num").gameObject.SetActive(true);
        }
        /// <summary>
        /// 在取消选中的时候回调
        /// </summary>
        public void OnUnLoadPoint()
        {
            // The null checks let this run on a view that OnLoadPoint never wired, and a second
            // call does nothing.
            if(selectAbility!=null){
                (selectAbility as SelectPointAbility).model=null;
                selectAbility=null;
            }
            if(moveAbility!=null){
                moveAbility.OnMoveAction -= (controller as DWPointController).SetPosition;
                moveAbility=null;
            }
        }
        /// <summary>
        /// 模型选中的时候设置
        /// </summary>
        public void SelectedStatus(){
            if(!ExhibitionHallTool.IsWindowsPlatform){
                return;
            }
            // Renderer.material gives each renderer its own material instance, so recolouring this
            // point leaves others built from the same prefab unchanged.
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
            if(!ExhibitionHallTool.IsWindowsPlatform){
                return;
            }
            for (int i = 0; i < meshReader.Count; i++)
            {
                meshReader[i].material.SetColor("_EmissionColor", unSelectColor);
            }
            arrowMesh.material.SetColor("_EmissionColor", unSelectColor);
        }

        public void SetUsed(bool value){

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
            if(!ExhibitionHallTool.IsWindowsPlatform){
                return;
            }
            // A negative sort clears the label, e.g. -1 shows nothing while 3 shows "3".
            if(sort<0){
                sortText.text=string.Empty;
                return;
            }
            sortText.text=sort.ToString();
        }

        public void SetScale(float scale)
        {
            if(!ExhibitionHallTool.IsWindowsPlatform){
                return;
            }
            gameObject.transform.localScale = Vector3.one * scale;
        }
    }
}
