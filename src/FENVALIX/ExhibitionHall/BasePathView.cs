/*
 * A Unity component that shows and plays one route. InitView binds it to a controller and that
 * controller's model and moves it to the world origin. Subclasses override the playback hooks.
 */
using DG.Tweening;
using FENVALIX;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class BasePathView : MonoBehaviour
    {
        public ABasePathModel model;
        public ABasePathController controller; 

        public BasePathView() 
        {

        }

        /// <summary>
        /// Must run before any playback hook, because subclasses read model and controller from
        /// these fields.
        /// </summary>
        public virtual void InitView(ABasePathController controller)
        {
            this.controller = controller;
            this.model = controller.model;

            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;
        }

        public virtual void Play() 
        { 
        }

        public virtual void RePlay() 
        { 
        }

        public virtual void Pause() 
        { 
        }

        public virtual void UnPause() 
        { 
        }

        public virtual void Stop() 
        {
            model.pointModelList.Clear();
        }
        public virtual void OnComplete()
        {

        }
    }
}
