/*
 * Replaces the texture on a parts root by rebuilding its material table. ChangeMaterial finds the
 * root on this object or its children, then builds a fresh Material for each table index, choosing
 * the shader from the index modulo four.
 */
using UnityEngine;

public class materialImageChanger : MonoBehaviour
{
	#region 変数
	public Texture2D replaceImage;

	private Script_SpriteStudio_PartsRoot root;
	#endregion

	#region Unity標準
	// Use this for initialization
	void Start ()
	{
	}
	#endregion

	#region その他メソッド
	//============================================================================
	// 呼び出した時に該当画像を入れ替える
	//============================================================================
	public void ChangeMaterial(Texture2D repImage)
	{
      root = this.GetComponentInChildren<Script_SpriteStudio_PartsRoot>();

      replaceImage = repImage;
      // Does nothing when no root is found or the image is null, so the table is left as it was.
      if (root && replaceImage != null)
      {
         for (int i = 0; i < root.TableMaterial.Length; ++i)
         {
            changeMaterialImage( root, replaceImage, i );
         }
      }
   }
	#endregion

	// Update is called once per frame
	void Update ()
	{
	}

	#region ユーティリティ
	private Texture2D duplicateMaterialImage(Material material) 
	{
		return Instantiate(material.mainTexture) as Texture2D;
	}

	private void changeMaterialImage(Script_SpriteStudio_PartsRoot root, Texture2D texture, int materialShader = 0) 
	{
		Shader shader;
		// The slot written is the index modulo four, so index 5 gives 1: it gets the Add shader
		// and replaces slot 1, not slot 5.
		switch( materialShader % 4 )
		{
		case 1:
			materialShader = 1;
			shader = Shader.Find( "Custom/SpriteStudio5/Add" );
			break;
		case 2:
			materialShader = 2;
			shader = Shader.Find( "Custom/SpriteStudio5/Sub" );
			break;
		case 3:
			materialShader = 3;
			shader = Shader.Find( "Custom/SpriteStudio5/Mul" );
			break;
		default:
			materialShader = 0;
			shader = Shader.Find( "Custom/SpriteStudio5/Mix" );
			break;
		}
		Material newMaterial = new Material( shader );
		newMaterial.mainTexture = texture;
		root.TableMaterial[materialShader] = newMaterial;
	}  
	#endregion
}
