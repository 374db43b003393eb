/*
 * Hold-to-move touch control for the mobile camera rig. Pointer down and up set a pressed flag.
 * While the flag is set, each frame moves or turns the rig according to this GameObject's name,
 * and any name other than the four listed does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace _Test.SyraTro
{
    public class MobileMove : MonoBehaviour,IPointerDownHandler, IPointerUpHandler
    {
        bool isPress=false;

        GameObject cameraRig;
        public void Start()
        {
            // The rig is looked up once at start and reused every frame.
            cameraRig = GameManager.Instance.cameraRig.gameObject;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            isPress =true;
            Debug.Log("按下");
        }

        public void OnPointerUp(PointerEventData eventData)
        {
          isPress = false; 
          Debug.Log("抬起");
        }
        private void Update()
        {
            if (isPress)
            {
                Debug.Log(this.name);
                switch (name)
                {
                    case "forwardTouch":
                        // Translate works in the rig's local space at 10 units per second, scaled
                        // by frame time.
                        cameraRig.transform.Translate(Vector3.forward * Time.deltaTime * 10f);
                        break;
                    case "backTouch":
                        cameraRig.transform.Translate(Vector3.back * Time.deltaTime * 10f);
                        break;
                    case "leftTouch":
                        // Turning runs at 20 degrees per second about the vertical axis;
                        // Vector3.down and Vector3.up give opposite directions.
                        cameraRig.transform.Rotate(Vector3.down * Time.deltaTime * 20f);
                        break;
                    case "rightTouch":
                        cameraRig.transform.Rotate(Vector3.up * Time.deltaTime * 20f);
                        break;

                }
            }
        }
    }
}
