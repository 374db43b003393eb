/*
 * Queues tip messages and shows them one at a time. Show enqueues a message, and a timer
 * registered in Awake calls PopMsg every 0.35 seconds. Each call takes at most one message and
 * shows it in a pooled tip item for duartion seconds, so a burst of tips appears 0.35 seconds
 * apart.
 */
namespace _Test.SyraTro
{
    using FENVALIX.Common;
    using FENVALIX.ExhibitionHall;
    using System.Collections.Generic;
    using UnityEngine;

    public class TipPage : BasePage
    {
        public static string PageName = "TipPage";

        float duartion = 2;

        Queue<string> queue = new Queue<string>();

        void Awake()
        {
            Timer.Register(0.35f, PopMsg, null, true);
        }

        public override void Show(object args, System.Action<object> action = null)
        {
            gameObject.SetActive(true);
            // args is converted with ToString, so a null args throws here.
            queue.Enqueue(args.ToString());
        }

        void PopMsg()
        {
            if (queue.Count > 0)
            {
                string msg = queue.Dequeue();
                Component component = PoolManager.Instance.LoadItem<SystemTipItem>(SystemTipItem.PrefabName);
                // Passing false keeps the item's local layout under this page instead of
                // preserving its world position.
                component.transform.SetParent(transform, false);
                component.transform.localPosition = Vector3.zero;
                component.GetComponent<SystemTipItem>().Show(msg.ToString(), this.duartion);
                // Moving the page to the last sibling draws the tips above the other pages that
                // share its parent.
                this.transform.SetAsLastSibling();
            }
        }

        public override void Hide()
        {
            this.gameObject.SetActive(false);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.O))
            {
                queue.Enqueue("测试呵呵哒");
            }
        }
    }
}
