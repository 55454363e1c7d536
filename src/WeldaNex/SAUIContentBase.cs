/*
 * Drives a UI content object through its lifecycle from Unity's Start and Update. Start hooks the
 * child buttons and calls UIInit. After the subclass calls SetInitComplete, the next Update calls
 * UIInitEnd. Each later Update compares the show and touch conditions with the stored flags and
 * fires the show, hide and touch hooks only when a condition changes. DeleteContent unwinds these
 * states in reverse order before destroying the object. Button clicks reach UIButtonClicked only
 * while touch is enabled.
 */
using UnityEngine;

namespace WeldaNex
{
	/// <summary>
	/// 画面とページの基底。
	/// UIInit → (SetInitComplete) → UIInitEnd → 表示 → タッチ可能 (isPopPageOnStartPage) → UIUpdate の順に進む
	/// </summary>
	public abstract class SAUIContentBase : SACustomBehaviour
	{
		/// <summary>
		/// 開く時に渡すパラメータの基底
		/// </summary>
		public class SenderBase
		{
		}

		private SAUIContentManager _ownerScreenManager;
		private SenderBase _sender;
		private bool _isInitComplete;
		private bool _isInitEnd;
		private bool _isShow;
		private bool _isTouchEnable;
		/// <summary>
		/// Starts true, so touch depends only on showing and IsTouchRequested until a subclass
		/// calls SetUIActive(false).
		/// </summary>
		private bool _isUIActive = true;
		private bool _isDeleted;

		public SAUIContentManager OwnerScreenManager
		{
			get { return _ownerScreenManager; }
		}

		public bool IsInitComplete
		{
			get { return _isInitComplete; }
		}

		public bool IsTouchEnable
		{
			get { return _isTouchEnable; }
		}

		/// <summary>
		/// 管理側から呼ばれる: 持ち主と受け取るパラメータ
		/// </summary>
		public void SetupContent(SAUIContentManager owner, SenderBase sender)
		{
			_ownerScreenManager = owner;
			_sender = sender;
		}

		public T GetSenderObject<T>() where T : SenderBase
		{
			return _sender as T;
		}

		protected void SetInitComplete()
		{
			_isInitComplete = true;
		}

		/// <summary>
		/// 操作の可否 (false の間はタッチ不可)
		/// </summary>
		protected void SetUIActive(bool isActive)
		{
			_isUIActive = isActive;
		}

		protected virtual void Start()
		{
			_setUIButtonClickHandler();
			UIInit();
		}

		protected virtual void Update()
		{
			if (_isDeleted)
			{
				return;
			}
			// UIInitEnd runs exactly once, in the first Update after SetInitComplete; before that,
			// no show, touch or UIUpdate hook runs.
			if (_isInitComplete && !_isInitEnd)
			{
				_isInitEnd = true;
				UIInitEnd();
			}
			if (!_isInitEnd)
			{
				return;
			}
			bool isShow = IsShowRequested();
			if (isShow != _isShow)
			{
				_isShow = isShow;
				if (isShow)
				{
					UIShowContentTriggerd();
				}
				else
				{
					UIHideContentTriggerd();
				}
			}
			UIUpdate();
			// Example: a shown page with UI active gains touch when its manager goes idle, so
			// UITouchEnableTriggerd and then isPopPageOnStartPage run once. Hiding the page drops
			// touch in that same Update.
			bool isTouchEnable = _isShow && _isUIActive && IsTouchRequested();
			if (isTouchEnable != _isTouchEnable)
			{
				_isTouchEnable = isTouchEnable;
				if (isTouchEnable)
				{
					UITouchEnableTriggerd();
					isPopPageOnStartPage();
				}
				else
				{
					UITouchDisableTriggerd();
				}
			}
		}

		/// <summary>表示するか (管理側の状態による)</summary>
		protected virtual bool IsShowRequested()
		{
			return true;
		}

		/// <summary>タッチを受けるか (管理側の状態による)</summary>
		protected virtual bool IsTouchRequested()
		{
			return true;
		}

		/// <summary>
		/// 破棄する (UIHideContentTriggerd と UIDeleteTriggerd を通知する)
		/// </summary>
		public void DeleteContent()
		{
			if (_isDeleted)
			{
				return;
			}
			// Touch is disabled before hiding, so the hooks fire in the reverse of the order
			// Update raised them. The _isDeleted flag then stops Update from raising them again
			// before Destroy takes effect.
			if (_isTouchEnable)
			{
				_isTouchEnable = false;
				UITouchDisableTriggerd();
			}
			if (_isShow)
			{
				_isShow = false;
				UIHideContentTriggerd();
			}
			_isDeleted = true;
			UIDeleteTriggerd();
			Destroy(gameObject);
		}

		/// <summary>
		/// 子供のボタンを検索し、ボタン押下ハンドラの登録を行います
		/// </summary>
		private void _setUIButtonClickHandler()
		{
			foreach (UIButton uibtn in GetComponentsInChildren<UIButton>(true))
			{
				// Buttons that already have handlers are left alone, so calling this again only
				// adds ButtonClickedBase to buttons that have none.
				if (uibtn.onClick.Count == 0)
				{
					uibtn.onClick.Add(new EventDelegate(this, "ButtonClickedBase"));
				}
			}
		}

		/// <summary>
		/// 後から作ったボタン (リストのセルなど) にもボタン押下ハンドラを登録します
		/// </summary>
		protected void updateButtonDelegate()
		{
			_setUIButtonClickHandler();
		}

		/// <summary>
		/// 子供のボタン name の表示を切り替えます
		/// </summary>
		protected void setButtonActive(string name, bool isActive)
		{
			foreach (UIButton uibtn in GetComponentsInChildren<UIButton>(true))
			{
				if (uibtn.name == name)
				{
					uibtn.gameObject.SetActive(isActive);
				}
			}
		}

		protected void ButtonClickedBase()
		{
			// Clicks made while touch is disabled are dropped.
			if (_isTouchEnable)
			{
				UIButtonClicked(UIButton.current);
			}
		}

		protected abstract void UIInit();

		protected virtual void UIInitEnd()
		{
		}

		protected virtual void UIUpdate()
		{
		}

		protected virtual void UIButtonClicked(UIButton btn)
		{
		}

		/// <summary>
		/// 前面に来てタッチ可能になった時に呼ばれる (true ならページを抜ける処理をした)
		/// </summary>
		protected virtual bool isPopPageOnStartPage()
		{
			return false;
		}

		protected virtual void UIShowContentTriggerd()
		{
		}

		protected virtual void UIHideContentTriggerd()
		{
		}

		protected virtual bool UITouchEnableTriggerd()
		{
			return true;
		}

		protected virtual void UITouchDisableTriggerd()
		{
		}

		/// <summary>アニメーションイベント: 表示のアニメーションが終わった</summary>
		public virtual void ShowAnimationEnd()
		{
		}

		public virtual void UIDeleteTriggerd()
		{
		}
	}
}
