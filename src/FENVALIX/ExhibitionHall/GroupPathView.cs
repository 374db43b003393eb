/*
 * A pooled view for group routes. After the base setup it rebinds model to the controller's model,
 * typed as GroupPathModel.
 */
using DG.Tweening;
using UnityEngine;


namespace FENVALIX.ExhibitionHall
{
    public class GroupPathView : BasePathView, IPoolItem
    {
        public static string PrefabName = "Items/Path/GroupPathView";

        public BasePathAnimator animator;

        public GroupPathView() 
        {

        }

        public override void InitView(ABasePathController controller)
        {
            base.InitView(controller);
            // Replaces the model set by base.InitView with the typed instance from the controller.
            this.model = controller.GetModel<GroupPathModel>();
        }

        public void UnLoad()
        {
            
        }

        public override void Play() 
        {
        }
    }
}
