/*
 * Shows a video on a sub-part. InitView loads a prefab and places its VideoSlotView under the
 * SubPartView of the parent slot found through SlotManager. The setters update the VideoSlotModel
 * and then the view. Play, Pause, Stop and IsPlay go straight to the view, so playback state lives
 * there and not in the model.
 */
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class VideoSlotController : ASlotControllerBase
    {
        public VideoSlotController(ASlotModelBase model, Transform parent, object args) : base(model, parent, args)
        {
        }

        public override void InitModel(ASlotModelBase model)
        {
            model.controller = this;
            this.model = model;
            model.Init();
        }

        public override void InitView()
        {
            GameObject viewPrefab = Resources.Load<GameObject>("FENVALIX/Exhibitionhall/Prefabs/VideoSlot");
            GameObject viewObj = GameObject.Instantiate(viewPrefab);

            view = viewObj.AddComponent<VideoSlotView>();

            ASlotControllerBase parentController = SlotManager.Instance.GetSlotController(model.parentId);
           

            // The parent slot must be a controller whose view is a SubPartView.
            SlotParent = parentController.GetView<SubPartView>().transform;


            // SetParent keeps the world position, so the view keeps the prefab's world pose when
            // it is attached.
            view.transform.SetParent(SlotParent);
            view.controller = this;
            view.Init();
        }

        internal void SetRotate(Quaternion obj)
        {
            this.videoModel.SetRotate(obj);
            this.videoView.SetRotation(obj);
        }

        internal void SetSize(Vector3 obj)
        {
            // Only the model records the size; the view is not resized here.
            this.videoModel.SetSize(obj);
        }

        internal void SetPosition(Vector3 obj)
        {
            this.videoModel.SetPosition(obj);
            this.videoView.SetPosition(obj);
        }

        /// <summary>
        /// Uses an `as` cast, so it is null when view is some other type. The cast repeats on every
        /// access.
        /// </summary>
        public VideoSlotView videoView
        {
            get
            {
                return view as VideoSlotView;
            }
        }

        public VideoSlotModel videoModel
        {
            get
            {
                return model as VideoSlotModel;
            }
        }

        public override void SetColliderActive(bool value)
        {
            this.GetView<VideoSlotView>().SetBoxColliderActive(value);
        }

        public void SetVideoUrl(string url)
        {
            this.GetModel<VideoSlotModel>().SetUrl(url);
            this.GetView<VideoSlotView>().SetVideoUrl(url);
        }

        public override void SetLayer(int value)
        {
            this.GetModel<VideoSlotModel>().layer = value;
            this.GetView<VideoSlotView>().SetLayer(value);
        }

        public void Play()
        {
            this.videoView.Play();
        }

        public void Pause()
        {
            this.videoView.Pause();
        }

        public void Stop()
        {
            this.videoView.Stop();
        }

        public bool IsPlay()
        {
            return this.videoView.IsPlay();
        }

        override public void Dispose()
        {
            base.Dispose();
        }

    }
}
