/*
 * Gives each candy a random look: at start it assigns one material, picked at random from
 * mMaterials, to its Renderer. An empty list leaves the existing material.
 */
using UnityEngine;

public class CandyDrops : MonoBehaviour {

	/// <summary>
	///  マテリアルリスト
	/// </summary>
	public Material[] mMaterials;

	/// 以下Unity 関数
	//=================================================================

	void Start()
	{
		if (mMaterials.Length > 0)
		{
			// The integer overload of Random.Range excludes its upper bound, so the index runs
			// from 0 to Length-1.
			Material material = mMaterials[Random.Range(0, mMaterials.Length)];
			Renderer renderer = GetComponent<Renderer>();
			renderer.material = material;
		}
	}
}
