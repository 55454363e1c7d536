/*
 * Switches screens through static request fields. setScreenChange only records the target, and the
 * next Update of the scene instance takes it, deleting the current screen's pages and then the
 * screen itself. It then instantiates the new screen prefab and sets it up with the
 * SAUIOverFrameManager on the same object as owner. Requests made before that Update overwrite
 * each other, so the last one wins.
 */
using UnityEngine;

namespace WeldaNex
{
	/// <summary>
	/// 画面の切り替え: 今の画面をページごと破棄して、次の画面を作る
	/// </summary>
	public class SAUISystemManager : SAManagerBase<SAUISystemManager>
	{
		private static string _requestResID;
		private static SAUIContentBase.SenderBase _requestSender;
		private static string _requestPageResID;
		private SAUIScreenBase _currentScreen;

		/// <summary>画面切り替えの依頼中</summary>
		public static bool IsExecOpenReqest
		{
			// True from a request until the Update that consumes it; pages and over-frame content
			// refuse touch during that time.
			get { return _requestResID != null; }
		}

		public SAUIScreenBase CurrentScreen
		{
			get { return _currentScreen; }
		}

		public static void setScreenChange(string resID, SAUIContentBase.SenderBase sender = null)
		{
			_requestResID = resID;
			_requestSender = sender;
			_requestPageResID = null;
		}

		/// <summary>
		/// 最初に開くページを指定して画面を切り替える
		/// </summary>
		public static void setScreenChange(string resID, string pageResID)
		{
			// Clears any earlier sender and page first, so this overload always sends no sender.
			setScreenChange(resID);
			_requestPageResID = pageResID;
		}

		/// <summary>
		/// 画面を切り替える (isForce: 先の依頼があっても上書きする。依頼は常に最後のものが通る)
		/// </summary>
		public static void setScreenChange(string resID, bool isForce)
		{
			setScreenChange(resID);
		}

		private void Update()
		{
			if (_requestResID == null)
			{
				return;
			}
			string resID = _requestResID;
			SAUIContentBase.SenderBase sender = _requestSender;
			string pageResID = _requestPageResID;
			// Cleared before the change, so a setScreenChange made during the change records a new
			// request instead of being wiped.
			_requestResID = null;
			changeScreen(resID, sender, pageResID);
		}

		private void changeScreen(string resID, SAUIContentBase.SenderBase sender, string pageResID)
		{
			Debug.Log("ScreenChange: " + resID);
			if (_currentScreen != null)
			{
				_currentScreen.OwnerScreenManager.DeleteAllPages();
				_currentScreen.DeleteContent();
				_currentScreen = null;
			}
			SAResourceManager.GetObject(resID, typeof(GameObject), (id, result) => {
				GameObject prefab = result as GameObject;
				SAUIScreenBase screen = prefab == null ? null : SACustomBehaviour.CreateContentWork(prefab, transform).GetComponent<SAUIScreenBase>();
				if (screen == null)
				{
					WeldaNexDebug.LogError("screen not found : " + id);
					return;
				}
				screen.SetupContent(screen.GetComponent<SAUIOverFrameManager>(), sender);
				if (pageResID != null)
				{
					screen.setPageTarget(pageResID);
				}
				_currentScreen = screen;
			});
		}
	}
}
