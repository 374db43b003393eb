/*
 * Shows one top-level comment with avatar, author, time and text, plus a collapsible list of its
 * replies. Init resets the reply list to hidden and the toggle to off, then shows an expand row
 * only when replies exist. Turning the toggle on takes one CommentReplyAPPItem from the pool per
 * reply and parents it under replayListRoot; turning it off hides and unloads them again. The
 * reply button opens the comment editor with this comment as parent, going through the login page
 * first when no user is logged in.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
	public class CommentAPPItem:MonoBehaviour
    {
		public static string Name = "Items/CommentAPPItem";
		public Image avatorImg;
		public Text userText;
		public Text dataText;
		public Text commentText;
		public Button replyBtn;
		public Toggle displayMoreBtn;
		public Image moreImg;
		public Transform moreTextRoot;
		public Text moreText;
		public Sprite moreSp;
		public Sprite normalSp;
		public Transform replayListRoot;

		/// <summary>
		/// Avatar size from the prefab, fixed in Awake and used as the bound for every downloaded
		/// avatar.
		/// </summary>
		private Vector2 maxSize;
		private CommentAPPBackVO backVo;

		public void Awake()
		{
			moreTextRoot.gameObject.SetActive(false);
			maxSize = avatorImg.GetComponent<RectTransform>().sizeDelta;
			replyBtn.onClick.AddListener(ClickReplyBtn);
			displayMoreBtn.onValueChanged.AddListener(ClickDisplayMoreBtn);
		}

		/// <summary>
		/// Reply rows exist only while the toggle is on; each on builds a fresh set from
		/// backVo.commentList and each off returns them all, so toggling repeatedly does not pile
		/// up rows.
		/// </summary>
		private void ClickDisplayMoreBtn(bool isOn)
		{
			Debug.LogError("点击显示更多");
			if (isOn)
			{
				foreach (var item in backVo.commentList)
				{
					var commentReplyAPPItem = PoolManager.Instance.LoadItem<CommentReplyAPPItem>(CommentReplyAPPItem.Name);
					commentReplyAPPItem.transform.SetParent(replayListRoot, false);
					commentReplyAPPItem.Init(item);
				}
				replayListRoot.gameObject.SetActive(true);
				moreText.text = "收起";
				moreImg.sprite = normalSp;
			}
			else
			{
				replayListRoot.gameObject.SetActive(false);
				UnloadReplayComments();
				// Collapsed label shows the reply count, for example 3 replies give the count 3
				// inside the text.
				moreText.text = "展开"+backVo.commentList.Length+"条回复";
				moreImg.sprite = moreSp;
			}
		}

		/// <summary>
		/// Both branches build the same editor arguments from backVo: dataId as element id,
		/// dataType cast to CommentPageAPP.ElementType, and this comment's id as parent; when
		/// logged out, the editor opens from the login page's callback.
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
								elementId = backVo.dataId,
								typeId = (CommentPageAPP.ElementType)backVo.dataType
							},
							parentCommentId = backVo.id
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
							elementId = backVo.dataId,
							typeId = (CommentPageAPP.ElementType)backVo.dataType
						},
						parentCommentId = backVo.id
					});
			}
		}


		/// <summary>
		/// The avatar callback checks that backVo is still this call's record, so a texture
		/// arriving after reuse is ignored.
		/// </summary>
		public void Init(CommentAPPBackVO _backVo)
        {
	        backVo = _backVo;
	        // The reply list starts hidden, and its toggle off, on every reuse.
	        replayListRoot.gameObject.SetActive(false);
	        displayMoreBtn.SetIsOnWithoutNotify(false);
			QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL +  _backVo.avatar, _texture =>
			{
				if (backVo != _backVo) return;
				avatorImg.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
				avatorImg.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize.x, maxSize.y, _texture.width, _texture.height);
			});
			userText.text = backVo.userName;
			dataText.text = backVo.createTime;
			commentText.text = backVo.content;

			// With no replies the expand row stays hidden and the label and sprite are not set.
			if (_backVo.commentList.Length == 0)
			{
				moreTextRoot.gameObject.SetActive(false);
				return;
			}
			moreTextRoot.gameObject.SetActive(true);
			moreText.text = "展开"+backVo.commentList.Length+"条回复";
			moreImg.sprite = moreSp;
        }

        /// <summary>
        /// Calls UnLoad on the CommentReplyAPPItem of every child under replayListRoot, sending
        /// each back to the pool.
        /// </summary>
        public void UnloadReplayComments()
        {
	        foreach (Transform item in replayListRoot)
	        {
		        item.GetComponent<CommentReplyAPPItem>().UnLoad();
	        }
        }

        /// <summary>
        /// Replies are unloaded first so they go back to the pool separately instead of travelling
        /// with this object.
        /// </summary>
        public void UnLoad()
        {
	        UnloadReplayComments();
	        avatorImg.sprite = null;
	        userText.text = string.Empty;
	        dataText.text = string.Empty;
	        commentText.text = string.Empty;
	        moreText.text = string.Empty;
	        Resources.UnloadUnusedAssets();
	        PoolManager.Instance.UnLoadItem(gameObject,false);
        }
    }
}
