/*
 * Keeps a screen's page stack and applies open, swap and back requests one at a time from a queue.
 * Update dequeues a request only when none is in progress. An open request instantiates the page
 * prefab and then waits, frame by frame, until the page reports init complete before pushing it;
 * back requests finish within the same call. Pages opened with isStack are recorded so that the
 * pages beneath them stay shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace WeldaNex
{
	/// <summary>
	/// 画面のページスタック。開く・戻るの依頼は順に処理し、開いたページの初期化完了を待って積む。
	/// 重ねて開いた (isStack) ページの下のページは表示されたまま、そうでなければ隠れる
	/// </summary>
	public class SAUIContentManager : SACustomBehaviour
	{
		private class Request
		{
			public Action<Request> Execute;
			public string ResID;
			public SAUIContentBase.SenderBase Sender;
			public bool IsStack;
			public bool IsSwap;
			public SAUIPageBase Page;
		}

		private List<SAUIPageBase> _pageStack = new List<SAUIPageBase>();
		private HashSet<SAUIPageBase> _stackedPages = new HashSet<SAUIPageBase>();
		private Queue<Request> _requests = new Queue<Request>();
		private Request _current;

		/// <summary>依頼を処理中でない</summary>
		public bool IsStateIdle
		{
			// False from the moment a request is queued until it finishes, which keeps pages and
			// over-frame content from taking touch in the meantime.
			get { return _current == null && _requests.Count == 0; }
		}

		public bool IsFrontPage(SAUIPageBase page)
		{
			return _pageStack.Count > 0 && _pageStack[_pageStack.Count - 1] == page;
		}

		/// <summary>上にあるページがすべて重ねて開いたものなら表示する</summary>
		public bool IsShowPage(SAUIPageBase page)
		{
			// Example: with stack [A, B, C] where B and C were stacked, A is shown. If B was
			// opened normally, A is hidden, while B and C stay shown.
			int index = _pageStack.IndexOf(page);
			if (index < 0)
			{
				return false;
			}
			for (int i = index + 1; i < _pageStack.Count; i++)
			{
				if (!_stackedPages.Contains(_pageStack[i]))
				{
					return false;
				}
			}
			return true;
		}

		public SAUIPageBase FrontPage
		{
			get { return _pageStack.Count > 0 ? _pageStack[_pageStack.Count - 1] : null; }
		}

		public IEnumerable<SAUIPageBase> Pages
		{
			get { return _pageStack; }
		}

		/// <summary>
		/// ページを開いて積む (isStack なら今のページの上に重ねる: 今のページは表示されたまま)
		/// </summary>
		public bool PageOpen(string resID, SAUIContentBase.SenderBase sender = null, bool isStack = false)
		{
			return OpenRequest(resID, sender, isStack, false);
		}

		public bool PageOpen(string resID, bool isStack)
		{
			return PageOpen(resID, null, isStack);
		}

		/// <summary>
		/// 枠の上にページを開く (今のページの上に積む)
		/// </summary>
		public bool PageOpenOverFrame(string resID)
		{
			return PageOpen(resID, true);
		}

		public bool PageOpenOverFrame(string resID, SAUIContentBase.SenderBase sender)
		{
			return PageOpen(resID, sender, true);
		}

		/// <summary>
		/// 今のページを入れ替える (faderID: 切り替えのフェーダー。スタンドインはフェードしない)
		/// </summary>
		public bool PageOpen(string resID, int faderID)
		{
			return SwapPage(resID, string.Empty, null, faderID);
		}

		/// <summary>
		/// ページを置く親
		/// </summary>
		public Transform TransParent
		{
			get { return CacheTransform; }
		}

		/// <summary>
		/// 今のページを入れ替える
		/// </summary>
		public bool SwapPage(string resID, string faderResID, SAUIContentBase.SenderBase sender = null, int faderID = 0)
		{
			return OpenRequest(resID, sender, false, true);
		}

		private bool OpenRequest(string resID, SAUIContentBase.SenderBase sender, bool isStack, bool isSwap)
		{
			// Null or empty IDs are rejected and nothing is queued.
			if (string.IsNullOrEmpty(resID))
			{
				return false;
			}
			_requests.Enqueue(new Request { Execute = executeOpen, ResID = resID, Sender = sender, IsStack = isStack, IsSwap = isSwap });
			return true;
		}

		/// <summary>
		/// いちばん上のページを閉じる (呼んだ時に上にあったページ)
		/// </summary>
		public void BackPage()
		{
			SAUIPageBase page = FrontPage;
			// The front page is captured at call time, so the request closes that page even if
			// other pages are pushed before it runs. If the page is already gone, IndexOf gives -1
			// and nothing is deleted.
			_requests.Enqueue(new Request { Execute = r => { deletePage(_pageStack.IndexOf(page)); finish(); } });
		}

		/// <summary>
		/// 最初のページまで戻る
		/// </summary>
		public void BackPageAll()
		{
			_requests.Enqueue(new Request { Execute = r => {
				// The bottom page is left in place.
				while (_pageStack.Count > 1)
				{
					deletePage(_pageStack.Count - 1);
				}
				finish();
			} });
		}

		/// <summary>
		/// すべてのページを破棄する (画面の破棄時)
		/// </summary>
		public void DeleteAllPages()
		{
			// Drops pending requests and forgets any open request still waiting for its page, then
			// deletes pages from the top down.
			_requests.Clear();
			_current = null;
			while (_pageStack.Count > 0)
			{
				deletePage(_pageStack.Count - 1);
			}
		}

		protected virtual void Update()
		{
			if (_current != null)
			{
				// The page is pushed only after it reports init complete, so a slow UIInit holds
				// back every later request.
				if (_current.Page == null || _current.Page.IsInitComplete)
				{
					pushPage(_current);
				}
				return;
			}
			if (_requests.Count > 0)
			{
				_current = _requests.Dequeue();
				_current.Execute(_current);
			}
		}

		private void executeOpen(Request request)
		{
			Debug.Log("PageOpen: " + request.ResID);
			SAResourceManager.GetObject(request.ResID, typeof(GameObject), (resID, result) => {
				GameObject prefab = result as GameObject;
				SAUIPageBase page = prefab == null ? null : CreateContentWork(prefab, CacheTransform).GetComponent<SAUIPageBase>();
				if (page == null)
				{
					WeldaNexDebug.LogError("page not found : " + resID);
					// Clearing the current request lets the next queued request run on the
					// following Update.
					finish();
					return;
				}
				page.SetupContent(this, request.Sender);
				request.Page = page;
			});
		}

		private void pushPage(Request request)
		{
			if (request.IsSwap)
			{
				// On an empty stack the index is -1 and deletePage does nothing, so a swap then
				// simply pushes the new page.
				deletePage(_pageStack.Count - 1);
			}
			if (request.IsStack)
			{
				_stackedPages.Add(request.Page);
			}
			_pageStack.Add(request.Page);
			finish();
		}

		private void deletePage(int index)
		{
			if (index < 0)
			{
				return;
			}
			SAUIPageBase page = _pageStack[index];
			_pageStack.RemoveAt(index);
			_stackedPages.Remove(page);
			if (page != null)
			{
				page.DeleteContent();
			}
		}

		private void finish()
		{
			_current = null;
		}
	}
}
