/*
 * Collects the text of one comment and posts it for the target given to `Show`. `Show` must run
 * first, since `ClickSureBtn` reads `curArgs`. On success the page shows a tip, broadcasts
 * `UPDATE_COMMENT_EVENT` with the target args so the comment list reloads, and hides.
 */
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class EditorCommentPage : BasePage
    {
        public static string PageName = "EditorCommentPage";
        public InputField commentInput;

        public Button cancelBtn;
        public Button sureBtn;

        /// <summary>
        /// Pairs the commented target with the parent comment id sent in the post.
        /// </summary>
        public class EditCommentPageArgs
        {
            public CommentPageAPP.CommentPageArgs commentPageArgs;
            public long parentCommentId;
        }

        // Start is called before the first frame update
        void Start()
        {
            cancelBtn.onClick.AddListener(Hide);
            sureBtn.onClick.AddListener(ClickSureBtn);
        }

        private void ClickSureBtn()
        {
            // The callback runs only on success; on any other outcome the page stays open with its
            // text intact.
            FENVALIX.ExhibitionHall.NetApiFactory.GetFactor<FENVALIX.ExhibitionHall.CommentNetApi>().AddComment(
                curArgs.commentPageArgs.elementId, (int) curArgs.commentPageArgs.typeId,
                commentInput.text, curArgs.parentCommentId, () =>
                {
                    PageManager.Instance.LoadPage(TipPage.PageName, "评论成功");
                    FENVALIX.ExhibitionHall.NotificationCenter.Instance.SendNotification(CommentPageAPP.UPDATE_COMMENT_EVENT,
                        curArgs.commentPageArgs);
                    Hide();
                });
        }

        private EditCommentPageArgs curArgs;

        public override void Show(object args, System.Action<object> action)
        {
            curArgs = args as EditCommentPageArgs;
            // Wrong-typed args leave the page hidden and `curArgs` null.
            if (curArgs == null) return;
            // Input is cleared on every open so a previous comment is not resent.
            commentInput.text = string.Empty;
            gameObject.SetActive(true);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
