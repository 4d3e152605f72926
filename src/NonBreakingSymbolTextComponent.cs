/*
 * Rewrites a full stop or ideographic full stop followed by a space into the stop plus a
 * non-breaking space each time the sibling Text rebuilds its vertices. A line then cannot wrap
 * right after the stop.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class NonBreakingSymbolTextComponent : MonoBehaviour {
	public static readonly string no_breaking_space_cn = "。\u00A0";
	public static readonly string no_breaking_space_en = ".\u00A0";

	protected Text text;

	void Awake() {
		this.text = gameObject.GetComponent <Text> () as Text;
		this.text.RegisterDirtyVerticesCallback (this.OnTextChange);
	}

	public void OnTextChange() {
		// Without this check, the text assignments would mark the vertices dirty and the callback
		// would run again on every rebuild.
		if (this.text.text.Contains ("。 ") || this.text.text.Contains (". ")) {
			this.text.text = this.text.text.Replace ("。 ", no_breaking_space_cn);
			this.text.text = this.text.text.Replace (". ", no_breaking_space_en);
		}
	}
}
