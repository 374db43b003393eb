/*
 * Shows a short tip that floats upward and then removes itself. Show resets the timer and offset,
 * then sets the duration and text; Update moves the item up 160 units per second and, once the
 * timer reaches the duration, calls UnLoad, which resets it and returns it to the pool.
 */
using UnityEngine;
using UnityEngine.UI;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
    public class SystemTipItem : MonoBehaviour
    {
        public static readonly string PrefabName = "Items/SystemTipItem";

        float timer = 0;
        float duartion = 2.0f;
        Vector3 moveV3 = Vector3.zero;
        float localPosY;

        public Text msgText;

        public void Show(string msg, float duartion)
        {
            Reset();
            this.duartion = duartion;
            this.msgText.text = msg;
        }

        private void Update()
        {
            if (timer > duartion)
            {
                return;
            }
            timer += Time.deltaTime;
            if (timer >= duartion)
            {
                UnLoad();
            }
            localPosY += Time.deltaTime * 160;
            // x and z are set to 0, so the item moves on a vertical line through its parent's
            // origin; e.g. after 0.5 s it is at y 80.
            moveV3.Set(0, localPosY, 0);
            transform.localPosition = moveV3;
        }

        private void Reset()
        {
            timer = 0;
            msgText.text = string.Empty;
            moveV3 = this.transform.localPosition;
            localPosY = 0;
        }

        public void UnLoad()
        {
            Reset();
            MonoSingleton<PoolManager>.Instance.UnLoadItem(this.gameObject);
        }


    }
}
