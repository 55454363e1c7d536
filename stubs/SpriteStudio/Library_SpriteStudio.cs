// Stand-in for the SpriteStudio 5 player's library (Library_SpriteStudio): the callbacks, the animation data
// of the parts (cells and user data key by key, positions frame by frame) and the sprites' base.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Library_SpriteStudio
{
	/// <summary>再生が終わった時 (false を返すとアニメーションのオブジェクトを破棄する)</summary>
	public delegate bool FunctionCallBackPlayEnd(GameObject objectControl);
	/// <summary>ユーザーデータのキーを通った時</summary>
	public delegate void FunctionCallBackUserData(GameObject objectControl, string partsName, AnimationData animationDataParts, int animationNo, int frameNoDecode, int frameNoKeyData, KeyFrame.ValueUser.Data data, bool flagWayBack);

	public enum KindAnimationData { PLAIN, FIX }

	/// <summary>アニメーションのデータ: パーツごとのデータと、アニメーション (データのフレームの区間) の一覧</summary>
	[Serializable]
	public class DataAnimation
	{
		public AnimationData[] ListNodeAnimationData = new AnimationData[0];
		public AnimationInformation[] ListInformationPlay = new AnimationInformation[0];
	}

	[Serializable]
	public class AnimationInformation
	{
		public string Name;
		public int FrameStart;
		public int FrameEnd;
		public int FramePerSecond = 30;
	}

	/// <summary>パーツひとつのデータ (フレームはデータ全体の通し番号)</summary>
	[Serializable]
	public class AnimationData
	{
		public string Name = "";
		public KindAnimationData KindDataFormat = KindAnimationData.PLAIN;
		public AnimationDataPlain DataPlain = new AnimationDataPlain();
		public Vector3ValueLengthPair[] AnimationDataPosition = new Vector3ValueLengthPair[0];
		/// <summary>フレームごとのユーザーデータの番号 (キーの無いフレームは -1)</summary>
		public int[] AnimationDataUser = new int[0];
		public KeyFrame.ValueUser.Data[] ArrayDataBodyUser = new KeyFrame.ValueUser.Data[0];

		/// <summary>セルのデータを複製したデータ (書き換えても元のデータは変わらない)</summary>
		public AnimationData ClonePlaneArrayDataBodyCell()
		{
			var copy = (AnimationData)MemberwiseClone();
			copy.DataPlain = new AnimationDataPlain { AnimationDataCell = DataPlain.AnimationDataCell };
			if (DataPlain.ArrayDataBodyCell != null)
			{
				copy.DataPlain.ArrayDataBodyCell = Array.ConvertAll(DataPlain.ArrayDataBodyCell,
					p => new CellValueLengthPair { Value = p.Value == null ? null : p.Value.Clone(), Length = p.Length });
			}
			return copy;
		}
	}

	[Serializable]
	public class AnimationDataPlain
	{
		/// <summary>フレームごとのセルの番号 (ArrayDataBodyCell を展開した配列の番号)</summary>
		public int[] AnimationDataCell = new int[0];
		public CellValueLengthPair[] ArrayDataBodyCell = new CellValueLengthPair[0];
	}

	public static class KeyFrame
	{
		/// <summary>セルの無いところのセル</summary>
		public static readonly ValueCell.Data DummyDataCell = new ValueCell.Data { TextureNo = -1 };

		public static class ValueCell
		{
			[Serializable]
			public class Data
			{
				public int TextureNo = -1;
				public string name = "";
				public Rect Rectangle;
				public Vector2 Pivot;
				public Vector2 SizeOriginal;

				public Data Clone() { return (Data)MemberwiseClone(); }
			}
		}

		public static class ValueUser
		{
			[Serializable]
			public class Data
			{
				public string Text = "";
				public bool IsText { get { return !string.IsNullOrEmpty(Text); } }
			}
		}
	}

	/// <summary>パーツのスプライト</summary>
	public class SpriteBase : MonoBehaviour
	{
		public AnimationData SpriteStudioData = new AnimationData();
		public bool FlagHideForce;
	}
}
