/*
 * Shows the comment list for one site or element described by `CommentPageArgs`. `GetComments`
 * fetches the list, replaces the pooled `CommentAPPItem` children under `commentTra` and writes
 * the count. The write button opens `EditorCommentPage` with the current args, going through the
 * login page first if there is no user. After a post, the editor broadcasts `UPDATE_COMMENT_EVENT`
 * with those args, and `OnUpdateComment` reloads the list from them. The user's avatar is
 * downloaded and sized within the bounds captured in `Awake`.
 */
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class CommentPageAPP : BasePage
    {
        public static string PageName = "CommentPageAPP";
        public static string UPDATE_COMMENT_EVENT = "update_comment_event";
        public Text commentCountText;
        public Button closeBtn;
        public Image avatarImg;
        public Button writeCommentBtn;

        public Transform commentTra;

        /// <summary>
        /// Original avatar size from the layout, used as the bounding box for every later resize.
        /// </summary>
        private Vector2 maxSize;

        /// <summary>
        /// Its integer value is sent as the type id for comment list and post requests.
        /// </summary>
        public enum ElementType
        {
            /// <summary>
            /// 无效
            /// </summary>
            INVALID = 0,

            /// <summary>
            /// 场景
            /// </summary>
            SCENE_SITE = 1,

            /// <summary>
            /// 平台元素
            /// </summary>
            ELEMENT = 2,

            /// <summary>
            /// 个人元素
            /// </summary>
            SELF_ELEMENT = 3
        }


        /// <summary>
        /// Identifies the commented target; also passed on to the editor and carried back in the
        /// update notification.
        /// </summary>
        public class CommentPageArgs
        {
            public long elementId;

            public ElementType typeId;
        }

        private CommentPageArgs curArgs;

        public void Awake()
        {
            // Read before any avatar is loaded, so it keeps the layout size rather than a previous
            // image's fitted size.
            maxSize = avatarImg.GetComponent<RectTransform>().sizeDelta;
            closeBtn.onClick.AddListener(Hide);
            writeCommentBtn.onClick.AddListener(ClickWriteComment);

            FENVALIX.ExhibitionHall.NotificationCenter.Instance.AddListener(UPDATE_COMMENT_EVENT, OnUpdateComment);
        }

        private void ClickWriteComment()
        {
            // Without a user, the login page opens first, and its callback opens the editor and
            // refreshes the avatar now that a user exists.
            if (GameManager.Instance.cUserBackVO == null)
            {
                PageManager.Instance.LoadPage(LoginPageAPP.PageName, "", (obj) =>
                {
                    // Parent comment id 0 is what this page sends for a new comment, as opposed to
                    // one with a nonzero parent.
                    PageManager.Instance.LoadPage(EditorCommentPage.PageName, new EditorCommentPage.EditCommentPageArgs()
                    {
                        commentPageArgs = curArgs,
                        parentCommentId = 0
                    });
                    UpdateUserHeadImage();
                });
            }
            else
            {
                PageManager.Instance.LoadPage(EditorCommentPage.PageName, new EditorCommentPage.EditCommentPageArgs()
                {
                    commentPageArgs = curArgs,
                    parentCommentId = 0
                });
            }
        }

        private void GetComments(CommentPageArgs args)
        {
            FENVALIX.ExhibitionHall.NetApiFactory.GetFactor<FENVALIX.ExhibitionHall.CommentNetApi>().GetCommentList(args.elementId,
                (int) args.typeId, (FENVALIX.ExhibitionHall.CommentListBackVO res) =>
                {
                    // Old rows are removed only once the reply arrives, so the previous list stays
                    // visible while the request is pending.
                    ClearClone();

                    foreach (var record in res.records)
                    {
                        var commentAPPItem = FENVALIX.ExhibitionHall.MonoSingleton<FENVALIX.ExhibitionHall.PoolManager>.Instance
                            .LoadItem<CommentAPPItem>(CommentAPPItem.Name);
                        // `false` keeps the pooled item's local transform instead of preserving
                        // its world position under the new parent.
                        commentAPPItem.transform.SetParent(commentTra, false);
                        commentAPPItem.Init(record);
                    }

                    // The count is the number of records in this reply, e.g. 5 records give
                    // "5条评论".
                    commentCountText.text = res.records.Length + "条评论";
                });
        }

        public override void Show(object args, System.Action<object> action)
        {
            curArgs = args as CommentPageArgs;
            // Args of any other type leave the page inactive and send no request.
            if (curArgs == null) return;
            gameObject.SetActive(true);

            GetComments(curArgs);
            UpdateUserHeadImage();
        }

        private void UpdateUserHeadImage()
        {
            // With no logged-in user the avatar image is left as it is.
            if (GameManager.Instance.cUserBackVO == null) return;

            FENVALIX.Common.QJDownloader.LoadRawAsset<Texture2D>(
                FENVALIX.ExhibitionHall.ExhibitionHallConst.RESOURCES_URL + GameManager.Instance.cUserBackVO.avatar,
                (_texture) =>
                {
                    // Sprite covers the whole texture with pivot at the bottom-left; the rect is
                    // then resized by `Utils.GetAdaptSize` from the saved bounds and the texture's
                    // width and height.
                    avatarImg.sprite = Sprite.Create(_texture,
                        new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
                    avatarImg.rectTransform.sizeDelta = FENVALIX.ExhibitionHall.Utils.GetAdaptSize(maxSize.x, maxSize.y,
                        _texture.width, _texture.height);
                });
        }

        private void OnUpdateComment(object args)
        {
            var commentPageArgs = args as CommentPageArgs;
            // Reloads from the args in the notification, not from `curArgs`, so the list shown is
            // the target the editor posted to.
            GetComments(commentPageArgs);
        }

        private void ClearClone()
        {
            // `GetComponentsInChildren` without `includeInactive` finds only active items, so rows
            // already deactivated are not unloaded again.
            var arr = commentTra.GetComponentsInChildren<CommentAPPItem>();
            for (int i = 0; i < arr.Length; i++)
            {
                arr[i].UnLoad();
            }
        }

        public override void Hide()
        {
            ClearClone();
            gameObject.SetActive(false);
        }
    }
}
