/*
 * Swaps every ordinary space in the sibling Text for a non-breaking space whenever the Text
 * rebuilds its vertices, so line wrapping cannot split at those spaces.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class NonBreakingSpaceTextComponent : MonoBehaviour {
	public static readonly string no_breaking_space_cn = "\u00A0";
	public static readonly string no_breaking_space_en = "\u00A0";

	protected Text text;
	void Awake() {
		this.text = gameObject.GetComponent <Text> () as Text;
		this.text.RegisterDirtyVerticesCallback (this.OnTextChange);
	}

	public void OnTextChange() {
		// The guard stops a rebuild loop: setting text dirties the vertices again, but the second
		// pass finds no spaces left.
		if (this.text.text.Contains (" ")) {
			this.text.text = this.text.text.Replace (" ", no_breaking_space_cn);
		}
	}
}
