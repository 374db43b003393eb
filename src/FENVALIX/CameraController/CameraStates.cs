/*
 * Switches between four camera views by activating the one view GameObject that matches the state
 * and deactivating the rest, then reports the new state through onStateChange. ApplyConfig picks
 * the view from a saved config and passes the config to every motor below this object, inactive
 * ones included. It then re-runs OnEnable on the motors that are active, so they apply the new
 * presets.
 */
using UnityEngine;
using UnityEngine.Events;

namespace FENVALIX.CameraController
{
    public class CameraStates : MonoBehaviour
    {
        public enum State { None, BEV, IRV, TDV, Drawing };
        [SerializeField] private GameObject goBEV;
        [SerializeField] private GameObject goIRV;
        [SerializeField] private GameObject goTDV;
        [SerializeField] private GameObject goDrawing;

        /// <summary>
        /// Starts as None, so the first switch to any real view always runs.
        /// </summary>
        private State mCurrentState;

        public event UnityAction<State> onStateChange;

        public void TriggerBirdsEyeView()
        {
            UpdateStates(State.BEV);
        }

        public void TriggerInRoomView()
        {
            UpdateStates(State.IRV);
        }

        public void TriggerTopDownView()
        {
            UpdateStates(State.TDV);
        }

        public void TriggerDrawingView()
        {
            UpdateStates(State.Drawing);
        }

        public State GetCurrentState()
        {
            return mCurrentState;
        }

        public void ApplyConfig(CameraConfig cameraConfig)
        {
            UpdateStates(cameraConfig.camState);
            // The true argument also finds motors on inactive views, so a view switched to later
            // already holds the config's presets.
            var motors = GetComponentsInChildren<ACameraMotor>(true);
            foreach (var motor in motors)
            {
                motor.AdjustPresetValues(cameraConfig);
            }
            foreach (var motor in motors)
            {
                if (motor.isActiveAndEnabled) motor.OnEnable(); // the inactive views' motors stay off
            }
        }

        /// <summary>
        /// Returns null for None.
        /// </summary>
        public GameObject GetStateGameObject(State state)
        {
            switch (state)
            {
                case State.BEV:
                    return goBEV;
                case State.IRV:
                    return goIRV;
                case State.TDV:
                    return goTDV;
                case State.Drawing:
                    return goDrawing;
                default:
                    return null;
            }
        }
        /// <summary>
        /// Returns early when the state is unchanged, so neither the GameObjects nor the listeners
        /// are touched. Switching to None deactivates all four views.
        /// </summary>
        private void UpdateStates(State state)
        {
            if (mCurrentState == state)
            {
                return;
            }
            mCurrentState = state;

            goBEV.SetActive(state == State.BEV);
            goIRV.SetActive(state == State.IRV);
            goTDV.SetActive(state == State.TDV);
            goDrawing.SetActive(state == State.Drawing);

            onStateChange?.Invoke(mCurrentState);
        }

        /// <summary>
        /// Clears the view references and listeners; a later change to a different state would then
        /// fail on the null GameObjects.
        /// </summary>
        public void Dispose()
        {
            goBEV = null;
            goIRV = null;
            goTDV = null;
            goDrawing = null;
            onStateChange = null;
        }
    }
}
