using UnityEngine;
using System;
using System.Collections.Generic;

namespace WeldaNex
{
	/// <summary>
	/// 画面のページスタック。開く・戻るの依頼は順に処理し、開いたページの初期化完了を待って積む
	/// </summary>
	public class SAUIContentManager : SACustomBehaviour
	{
		private class Request
		{
			public Action<Request> Execute;
			public string ResID;
			public SAUIContentBase.SenderBase Sender;
			public bool IsStack;
			public Transform Parent;
			public SAUIPageBase Page;
		}

		private List<SAUIPageBase> _pageStack = new List<SAUIPageBase>();
		private Queue<Request> _requests = new Queue<Request>();
		private Request _current;

		/// <summary>依頼を処理中でない</summary>
		public bool IsStateIdle
		{
			get { return _current == null && _requests.Count == 0; }
		}

		public bool IsFrontPage(SAUIPageBase page)
		{
			return _pageStack.Count > 0 && _pageStack[_pageStack.Count - 1] == page;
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
		/// ページを開く (isStack なら今のページの上に積む、でなければ今のページと入れ替える)
		/// </summary>
		public bool PageOpen(string resID, SAUIContentBase.SenderBase sender = null, bool isStack = false)
		{
			return OpenRequest(resID, sender, isStack, CacheTransform);
		}

		public bool PageOpen(string resID, bool isStack)
		{
			return PageOpen(resID, null, isStack);
		}

		/// <summary>
		/// 今のページを入れ替える
		/// </summary>
		public bool SwapPage(string resID, string faderResID, SAUIContentBase.SenderBase sender = null, int faderID = 0)
		{
			return PageOpen(resID, sender, false);
		}

		protected bool OpenRequest(string resID, SAUIContentBase.SenderBase sender, bool isStack, Transform parent)
		{
			if (string.IsNullOrEmpty(resID))
			{
				return false;
			}
			_requests.Enqueue(new Request { Execute = executeOpen, ResID = resID, Sender = sender, IsStack = isStack, Parent = parent });
			return true;
		}

		/// <summary>
		/// いちばん上のページを閉じる (呼んだ時に上にあったページ)
		/// </summary>
		public void BackPage()
		{
			SAUIPageBase page = FrontPage;
			_requests.Enqueue(new Request { Execute = r => { deletePage(_pageStack.IndexOf(page)); finish(); } });
		}

		/// <summary>
		/// 最初のページまで戻る
		/// </summary>
		public void BackPageAll()
		{
			_requests.Enqueue(new Request { Execute = r => {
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
				SAUIPageBase page = prefab == null ? null : CreateWork(prefab, request.Parent).GetComponent<SAUIPageBase>();
				if (page == null)
				{
					WeldaNexDebug.LogError("page not found : " + resID);
					finish();
					return;
				}
				page.SetupContent(this, request.Sender);
				request.Page = page;
			});
		}

		private void pushPage(Request request)
		{
			if (!request.IsStack && _pageStack.Count > 0)
			{
				deletePage(_pageStack.Count - 1);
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
