/*
 * A debug page that lets a user type space-separated image keys, maps each key's prefix to an
 * image category, and fills a scrollable grid with one cell per resource ID built from that key
 * plus fixed suffixes. Clicking a cell shows that image in a sprite viewer or a texture viewer,
 * chosen by the cell's category. The background button hides the viewer again. The cell prefab
 * must finish loading in LoadEndWait before searches can create cells. cellObjList holds the last
 * search's cells so the next search can destroy them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

public class UIPageDebug_CheckImage : UIPageAppBase
{
	#region Inspecter
	[SerializeField] GameObject _pnlFullSize;
	[SerializeField] GameObject _bg;
	[SerializeField] UITexture _imgFullSize;
	[SerializeField] UITexture _imgTexture;
	[SerializeField] UISprite _imgSprite;
	[SerializeField] UISprite _imgCharaEmotion;
	[SerializeField] UIInput _searchKey;
	[SerializeField] UIGrid _gridRoot;
	[SerializeField] UIScrollView _scrollRoot;
	/// <summary>
	/// Objects switched on by the latest cell click. The btBackground case turns them off, and each
	/// cell click replaces the list.
	/// </summary>
	List<GameObject> activeObjList = new List<GameObject>();

	#endregion

	#region Override

	/// <summary>
	/// Serves both as the prefab resource ID and as the name given to every created cell, which is
	/// how UIButtonClicked recognises a cell click.
	/// </summary>
	public const string LIST_OBJ_RES_ID = "RES_ID_UIObjDebug_CheckImage_Cell";
	/// <summary>
	/// Cells created by the last search. searchImage destroys them and starts a new list before
	/// adding results.
	/// </summary>
	List<GameObject> cellObjList = new List<GameObject>();

	/// <summary>
	/// The _TEX members route a cell to the UITexture viewer in SelectItemSet, the others to the
	/// UISprite viewer. NULL marks a key with no recognised prefix.
	/// </summary>
	public enum IMAGE_DIV
	{
		PHANTOM,
		PHANTOM_EYE,
        PHANTOM_TEX,
		NPC,
		SEOUL_UNIT,
		SEOUL_UNIT_TEX,
		ENEMY,
        ENEMY_TEX,
		MAGIC_STONE,
		ITEM,
        BACK_GROUND,
        BACK_GROUND_TEX,
        MAP,
        MAP_TEX,
		NULL
	}

	/// <summary>
	/// GetImageDiv reads only the PHANTOM, NPC, SEOUL_UNIT and MAGIC_STONE entries as 4-character
	/// prefixes, and the ITEM, ENEMY, BACK_GROUND and MAP entries as 2-character prefixes.
	/// </summary>
	Dictionary<IMAGE_DIV, string> IMAGE_DIV_ID = new Dictionary<IMAGE_DIV, string>(){
		{ IMAGE_DIV.PHANTOM, "i601" },
		{ IMAGE_DIV.PHANTOM_EYE, "i601" },
        { IMAGE_DIV.PHANTOM_TEX, "i601" },
		{ IMAGE_DIV.NPC, "i602" },
		{ IMAGE_DIV.SEOUL_UNIT, "i501" },
         { IMAGE_DIV.SEOUL_UNIT_TEX, "i501" },
		{ IMAGE_DIV.ENEMY, "en" },
        { IMAGE_DIV.ENEMY_TEX, "en" },
		{ IMAGE_DIV.MAGIC_STONE, "i101" },
		{ IMAGE_DIV.ITEM, "i4" },
        { IMAGE_DIV.BACK_GROUND, "bg" },
        { IMAGE_DIV.BACK_GROUND_TEX, "bg" },
        { IMAGE_DIV.MAP, "ma" }
	};

	protected override void UIInit()
	{
		StartCoroutine(LoadEndWait());
	}

	IEnumerator LoadEndWait()
	{
		// Requests the cell prefab, then polls once per frame until it has loaded.
		SACB_GetObjectRequest(LIST_OBJ_RES_ID, typeof(GameObject));

		while(false == SACB_IsPrefabLoadEnd())
		{
			yield return 0;
		}

		// The full-size panel and background stay active for the frame in which SetInitComplete
		// runs, and are switched off one frame later.
		_pnlFullSize.SetActive(true);
        _bg.SetActive(true);

		SetInitComplete();
        yield return 0;

        _pnlFullSize.SetActive(false);
        _bg.SetActive(false);
        yield return 0;

	}

	protected override void UIButtonClicked(UIButton btn)
	{
		// Dispatches on the clicked GameObject's name, so the cell case works only because the
		// cell-creating methods rename each cell to LIST_OBJ_RES_ID.
		switch(btn.name)
		{
		case "btSearch":
			AppDebug.Log("btSearch clicked");
			searchImage();
			break;

		case "btBack":
			AppDebug.Log("btBack clicked");
			OwnerScreenManager.BackPage();
			break;

		case "imgFullSize":
			_pnlFullSize.SetActive(false);
			break;

		case "btBackground":
			// Hides the button's parent, then every object recorded by the last cell click.
			btn.gameObject.transform.parent.gameObject.SetActive(false);
			foreach(GameObject obj in activeObjList)
			{
				obj.SetActive(false);
			}
			break;

		case LIST_OBJ_RES_ID:
			if(btn.gameObject.GetComponent<UIObjDebug_CheckImage_Cell>() == null)
			{
				AppDebug.LogError("UIObjDebug_CheckImage_Cell=NULL");
				return;
			}
            _bg.SetActive(true);
			// A fresh list means a later background click hides only the viewers opened by this
			// click.
			activeObjList = new List<GameObject>();
			SelectItemSet(btn.gameObject.GetComponent<UIObjDebug_CheckImage_Cell>());
			break;

		}
		
	}

	void SelectItemSet(UIObjDebug_CheckImage_Cell checkImageCell)
	{
		// NPC and NULL match no case, so for those cells nothing is shown and only the log line
		// runs.
		switch(checkImageCell.imageDiv)
		{
			case IMAGE_DIV.PHANTOM :
			case IMAGE_DIV.PHANTOM_EYE :
			case IMAGE_DIV.SEOUL_UNIT :
			case IMAGE_DIV.ENEMY :
			case IMAGE_DIV.MAGIC_STONE :
			case IMAGE_DIV.ITEM :
            case IMAGE_DIV.BACK_GROUND:
            case IMAGE_DIV.MAP:
				_imgSprite.gameObject.transform.parent.gameObject.SetActive(true);
				SetSprit(_imgSprite,checkImageCell.imageResId);
				activeObjList.Add(_imgSprite.gameObject);
				break;

            case IMAGE_DIV.PHANTOM_TEX:
            case IMAGE_DIV.SEOUL_UNIT_TEX:
            case IMAGE_DIV.ENEMY_TEX:
            case IMAGE_DIV.BACK_GROUND_TEX:
            case IMAGE_DIV.MAP_TEX:
				_imgTexture.gameObject.transform.parent.gameObject.SetActive(true);
				SetTexture(_imgTexture,checkImageCell.imageResId);
				activeObjList.Add(_imgTexture.gameObject);
				break;

		}

		AppDebug.Log("SelectItemSet :" + checkImageCell.imageResId);
	}

	void searchImage()
	{
		
		AppDebug.Log("searchImage start");
		foreach(GameObject obj in cellObjList)
		{
			Destroy(obj);
		}
		
		cellObjList = new List<GameObject>();

		string text = _searchKey.value;
		// Splits on single spaces only. Runs of spaces yield empty pieces, which the Trim check
		// skips.
		string[] paramList = text.Split(' ');
        foreach (string paramStr in paramList)
		{
			if(paramStr.Trim().Length <= 0)
			{
				continue;
			}
			AppDebug.Log(GetImageDiv(paramStr));
			// Keys classified as NPC or NULL have no case here and add no cells.
			switch(GetImageDiv(paramStr))
			{

				case IMAGE_DIV.PHANTOM :
					// Example: key "i601a" gives one texture cell "RES_ID_i601a_full", one sprite
					// cell "RES_ID_i601a_talk", and 15 eye sprite cells from the loop below, 17
					// cells in all.
					_setSearchResultTextureCell("RES_ID_" + paramStr.Trim() + "_full",IMAGE_DIV.PHANTOM_TEX);
					_setSearchResultSpriteCell("RES_ID_" + paramStr.Trim() + "_talk",IMAGE_DIV.PHANTOM);
					// i runs from 1 to 5, producing the "_talk_100_" through "_talk_500_" names,
					// each with three eye variants.
					for( int i = 1;i < 6; i++ )
					{
						_setSearchResultSpriteCell("RES_ID_" + paramStr.Trim() + "_talk_" + i + "00_eye1",IMAGE_DIV.PHANTOM_EYE);
                        _setSearchResultSpriteCell("RES_ID_" + paramStr.Trim() + "_talk_" + i + "00_eye2", IMAGE_DIV.PHANTOM_EYE);
						_setSearchResultSpriteCell("RES_ID_" + paramStr.Trim() + "_talk_" + i + "00_eye3",IMAGE_DIV.PHANTOM_EYE);
					}
					break;


				case IMAGE_DIV.SEOUL_UNIT :
					_setSearchResultTextureCell("RES_ID_" + paramStr.Trim() + "_full", IMAGE_DIV.SEOUL_UNIT_TEX);
					_setSearchResultSpriteCell("RES_ID_" + paramStr.Trim() + "_icon",IMAGE_DIV.SEOUL_UNIT);
					_setSearchResultSpriteCell("RES_ID_" + paramStr.Trim() + "_icon_g",IMAGE_DIV.SEOUL_UNIT);
                    _setSearchResultTextureCell("RES_ID_" + paramStr.Trim() + "_bticon", IMAGE_DIV.SEOUL_UNIT_TEX);
                    _setSearchResultTextureCell("RES_ID_" + paramStr.Trim() + "_btback", IMAGE_DIV.SEOUL_UNIT_TEX);
					_setSearchResultTextureCell("RES_ID_" + paramStr.Trim() + "_tex", IMAGE_DIV.SEOUL_UNIT_TEX);
					break;

				case IMAGE_DIV.ENEMY :
					_setSearchResultSpriteCell("RES_ID_" + paramStr.Trim() + "_icon",IMAGE_DIV.ENEMY);
                    _setSearchResultSpriteCell("RES_ID_" + paramStr.Trim() + "_bticon", IMAGE_DIV.ENEMY);
					_setSearchResultTextureCell("RES_ID_" + paramStr.Trim() + "_tex", IMAGE_DIV.ENEMY_TEX);
					_setSearchResultTextureCell("RES_ID_" + paramStr.Trim() + "_btstart", IMAGE_DIV.ENEMY_TEX);
					break;

				case IMAGE_DIV.MAGIC_STONE :
					_setSearchResultSpriteCell("RES_ID_" + paramStr.Trim() + "_1_icon",IMAGE_DIV.MAGIC_STONE);
					_setSearchResultSpriteCell("RES_ID_" + paramStr.Trim() + "_2_icon",IMAGE_DIV.MAGIC_STONE);
					_setSearchResultSpriteCell("RES_ID_" + paramStr.Trim() + "_3_icon",IMAGE_DIV.MAGIC_STONE);
					_setSearchResultSpriteCell("RES_ID_" + paramStr.Trim() + "_icon",IMAGE_DIV.MAGIC_STONE);
					break;

				case IMAGE_DIV.ITEM :
					_setSearchResultSpriteCell("RES_ID_" + paramStr.Trim() + "_icon",IMAGE_DIV.ITEM);
                    _setSearchResultSpriteCell("RES_ID_" + paramStr.Trim() + "_ticket", IMAGE_DIV.ITEM);
					break;

                case IMAGE_DIV.BACK_GROUND:
                    _setSearchResultTextureCell("RES_ID_" + paramStr.Trim() + "_mypage", IMAGE_DIV.BACK_GROUND_TEX);
                    _setSearchResultTextureCell("RES_ID_" + paramStr.Trim() + "_battle", IMAGE_DIV.BACK_GROUND_TEX);
                    _setSearchResultTextureCell("RES_ID_" + paramStr.Trim() + "_battle_sel", IMAGE_DIV.BACK_GROUND_TEX);
                    _setSearchResultTextureCell("RES_ID_" + paramStr.Trim() + "_talk", IMAGE_DIV.BACK_GROUND_TEX);
                    break;

                case IMAGE_DIV.MAP:
                    _setSearchResultSpriteCell("RES_ID_" + paramStr.Trim() + "_full", IMAGE_DIV.MAP);
                    break;
				
			}


		}
		// Runs once after every key has been processed, so the grid lays out the whole new set of
		// cells in one pass and the scroll view returns to its start.
		_gridRoot.repositionNow = true;
		_scrollRoot.ResetPosition();
		updateButtonDelegate();

	}

	/// <summary>
	/// Matches case-sensitively, trying 4-character prefixes before 2-character ones. "bg01" fails
	/// every 4-character test, then its first two characters "bg" give BACK_GROUND. "i401" is not
	/// one of the four 4-character IDs, so "i4" gives ITEM. Any key shorter than 4 characters, such
	/// as plain "bg", returns NULL immediately.
	/// </summary>
	IMAGE_DIV GetImageDiv(string ImageKey)
	{
		if(ImageKey.Length < 4)
		{
			return IMAGE_DIV.NULL;
		}

		string checkStr = ImageKey.Substring(0,4);
		AppDebug.Log(checkStr);
		if(checkStr == IMAGE_DIV_ID[IMAGE_DIV.PHANTOM])
		{
			return IMAGE_DIV.PHANTOM;
		}
		else if(checkStr == IMAGE_DIV_ID[IMAGE_DIV.NPC])
		{
			return IMAGE_DIV.NPC;
		}
		else if(checkStr == IMAGE_DIV_ID[IMAGE_DIV.SEOUL_UNIT])
		{
			return IMAGE_DIV.SEOUL_UNIT;
		}
		else if(checkStr == IMAGE_DIV_ID[IMAGE_DIV.MAGIC_STONE])
		{
			return IMAGE_DIV.MAGIC_STONE;
		}

		if(ImageKey.Length < 2)
		{
			return IMAGE_DIV.NULL;
		}

		checkStr = ImageKey.Substring(0,2);
		if(checkStr == IMAGE_DIV_ID[IMAGE_DIV.ITEM])
		{
			return IMAGE_DIV.ITEM;
		}
		else if(checkStr == IMAGE_DIV_ID[IMAGE_DIV.ENEMY])
		{
			return IMAGE_DIV.ENEMY;
		}
		else if(checkStr == IMAGE_DIV_ID[IMAGE_DIV.BACK_GROUND])
		{
			return IMAGE_DIV.BACK_GROUND;
		}
        else if(checkStr == IMAGE_DIV_ID[IMAGE_DIV.MAP])
        {
            return IMAGE_DIV.MAP;
        }

		return IMAGE_DIV.NULL;
	}


	void _setSearchResultTextureCell(string resId,IMAGE_DIV imageDiv)
	{
		// Instantiates the loaded cell prefab under the grid so the grid lays it out with the
		// other results.
		GameObject go = CreateWork(SACB_GetLoadedPrefab<GameObject>(LIST_OBJ_RES_ID),_gridRoot.transform);
		
		if(go == null)
		{
			AppDebug.Log("cellObjectが取得できませんでした ID=RES_ID_UIObjDebug_CheckImage_Cell");
		}
		
		go.name = LIST_OBJ_RES_ID;
		// The cell is kept and tracked in cellObjList only if it carries the cell component.
		// Otherwise it is destroyed at once.
		if(go.GetComponent<UIObjDebug_CheckImage_Cell>() != null)
		{
			UIObjDebug_CheckImage_Cell cell = go.GetComponent<UIObjDebug_CheckImage_Cell>();
			cell.SetData(resId,imageDiv);
			cellObjList.Add(go);
		}else
		{
			Destroy(go);
		}
        
	}

	void _setSearchResultSpriteCell(string resId,IMAGE_DIV imageDiv)
	{
		// The body matches the texture version; the viewer used is decided later, at click time,
		// from the imageDiv stored in the cell.
		GameObject go = CreateWork(SACB_GetLoadedPrefab<GameObject>(LIST_OBJ_RES_ID),_gridRoot.transform);
		
		if(go == null)
		{
			AppDebug.Log("cellObjectが取得できませんでした ID=RES_ID_UIObjDebug_CheckImage_Cell");
		}
		
		go.name = LIST_OBJ_RES_ID;
		if(go.GetComponent<UIObjDebug_CheckImage_Cell>() != null)
		{
			UIObjDebug_CheckImage_Cell cell = go.GetComponent<UIObjDebug_CheckImage_Cell>();
			cell.SetData(resId,imageDiv);
			cellObjList.Add(go);
		}else
		{
			Destroy(go);
		}
	}

	public void SetSprit(UISprite sprite, string resId )
	{
		sprite.gameObject.SetActive( true );
		// Sprite IDs are upper-cased before lookup, while SetTexture passes its ID unchanged.
		SAResourceManager.SetSprite( resId.ToUpper(), _setSpriteCallback, sprite );
	}

	public void SetTexture(UITexture texture, string resId )
	{
		texture.gameObject.SetActive( true );
		SAResourceManager.SetTexture( resId, typeof(Texture), _setTextureCallback, texture );
	}

	void _setTextureCallback( string resId, object newObj )
	{

        // Ignores resId and newObj and always works on the _imgTexture field. It sizes that
        // field's texture to pixel-perfect dimensions, then enables it.
        if (null != _imgTexture)
		{
			_imgTexture.MakePixelPerfect();
			_imgTexture.enabled = true;

		}else
		{
			return;
		}

	}

	void _setSpriteCallback( string resId, object newObj )
	{
		// Sets the sprite's width and height from the atlas entry of the sprite name it currently
		// holds.
		if (_imgSprite)
		{
			UISpriteData spr = _imgSprite.atlas.GetSprite(_imgSprite.spriteName);
			 _imgSprite.width = spr.width;
			 _imgSprite.height = spr.height;
		}
	}




	protected override bool isPopPageOnStartPage()
	{
		return false;
	}

	#endregion
}
