/*
 * Shows one reply under a comment, with avatar, author, time and text, as a pooled item. Init
 * fills the texts and keeps the reply's data id, data type and own id; the reply button uses them
 * to open the comment editor with this reply as parent, through the login page when no user is
 * logged in.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class CommentReplyAPPItem:MonoBehaviour
    {
		public static string Name = "Items/CommentReplyAPPItem";
		public Image avatorImg;
		public Text userText;
		public Text dataText;
		public Text commentText;
		public Button replyBtn;
		private Vector2 maxSize;
		/// <summary>
		/// These three fields hold the values from the last Init, read by the reply button.
		/// </summary>
		private long elementId=0;
		private int elementType=0;
		private long selfId = 0;

        public void Awake()
        {
	        maxSize = avatorImg.GetComponent<RectTransform>().sizeDelta;
	        replyBtn.onClick.AddListener(ClickReplyBtn);
		}

        /// <summary>
        /// Both paths pass the same arguments; the logged-out path opens the editor from the login
        /// page's callback.
        /// </summary>
        private void ClickReplyBtn()
        {
	        if (GameManager.Instance.cUserBackVO == null)
	        {
		        PageManager.Instance.LoadPage(LoginPageAPP.PageName, "", obj =>
		        {
			        PageManager.Instance.LoadPage(
				        EditorCommentPage.PageName,
				        new EditorCommentPage.EditCommentPageArgs()
				        {
					        commentPageArgs = new CommentPageAPP.CommentPageArgs()
					        {
						        elementId = elementId,
						        typeId = (CommentPageAPP.ElementType)elementType
					        },
					        parentCommentId = selfId
				        });
		        });
	        }
	        else
	        {
		        PageManager.Instance.LoadPage(
			        EditorCommentPage.PageName,
			        new EditorCommentPage.EditCommentPageArgs()
			        {
				        commentPageArgs = new CommentPageAPP.CommentPageArgs()
				        {
					        elementId = elementId,
					        typeId = (CommentPageAPP.ElementType)elementType
				        },
				        parentCommentId = selfId
			        });
	        }
        }


        /// <summary>
        /// The avatar download is started before the fields are set; the texts and ids are written
        /// right after the request is made.
        /// </summary>
        public void Init(SecondaryCommentBackVO _backVo)
        {
	        QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + _backVo.avatar, _texture =>
	        {
		        // A late reply for an earlier Init of this pooled item is dropped.
		        if (selfId != _backVo.id)
		        {
			        return;
		        }
		        avatorImg.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
		        avatorImg.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize.x, maxSize.y, _texture.width, _texture.height);
	        });
	        userText.text = _backVo.userName;
	        dataText.text = _backVo.createTime;
	        commentText.text = _backVo.content;
	        elementId = _backVo.dataId;
	        elementType = _backVo.dataType;
	        selfId = _backVo.id;
        }

        /// <summary>
        /// Blanks the sprite and texts so the next Init of this pooled item starts empty.
        /// </summary>
        public void UnLoad()
        {
	        avatorImg.sprite = null;
	        userText.text = string.Empty;
	        dataText.text = string.Empty;
	        commentText.text = string.Empty;
	        PoolManager.Instance.UnLoadItem(gameObject,false);
        }
    }
}
