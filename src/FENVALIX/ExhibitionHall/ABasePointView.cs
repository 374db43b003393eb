/*
 * Abstract scene component for one point: subclasses keep references to its controller, model and
 * select and move abilities, and implement set-up and teardown.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
namespace FENVALIX.ExhibitionHall
{
    public abstract class ABasePointView : MonoBehaviour
    {
        public ABasePointController controller;
        public ABasePointModel model;
        public SelectAbility selectAbility;
        public PointMoveAbility moveAbility;
        public abstract void Init();
        public abstract void InitAbility();
        public abstract void DestoryView();
    }

}
