/*
 * Screen content that, once its own init completes, asks its page manager to open a first page and
 * passes on its own sender. setPageTarget can replace the serialized default; if neither is set,
 * no page opens.
 */
using UnityEngine;

namespace WeldaNex
{
	/// <summary>
	/// 画面: ページの管理 (SAUIOverFrameManager) を持ち、初期化が終わると最初のページを開く
	/// </summary>
	public abstract class SAUIScreenBase : SAUIContentBase
	{
		/// <summary>最初に開くページ</summary>
		[SerializeField]
		protected string _defaultPageResourceID;

		/// <summary>ページの枠の上に出すもの</summary>
		[SerializeField]
		protected string[] _overFrameResourceIDs;

		protected int _startFaderID;

		private string _pageTarget;
		private bool _isDefaultPageOpened;

		public string[] OverFrameResourceIDs
		{
			get { return _overFrameResourceIDs; }
		}

		/// <summary>
		/// 最初に開くページを差し替える
		/// </summary>
		protected internal void setPageTarget(string resID)
		{
			_pageTarget = resID;
		}

		protected override void Update()
		{
			base.Update();
			if (IsInitComplete && !_isDefaultPageOpened)
			{
				// Set before opening, so the first page is requested only once, even when no
				// target exists.
				_isDefaultPageOpened = true;
				string target = string.IsNullOrEmpty(_pageTarget) ? _defaultPageResourceID : _pageTarget;
				if (!string.IsNullOrEmpty(target))
				{
					OwnerScreenManager.PageOpen(target, GetSenderObject<SenderBase>());
				}
			}
		}
	}
}
