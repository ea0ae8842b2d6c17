using UnityEngine;

[AddComponentMenu("Scripts/GUI/TextMoney")]
public class TextMoney : MonoBehaviour
{
	public UnityEngine.TextMesh _TextMoney;

	// The money as GameStatus eases it towards what the player has.
	void Update ()
	{
		_TextMoney.text = ((int)GameStatus.instance.DestMoney).ToString();
	}
}
