/*
 * Queues tip UIs and shows them one at a time. ShowDialogUI hides each UI and files it under a
 * group key. UILists holds the order of the group keys and DialogDic holds the UIs still waiting
 * in each group. Update shows the first waiting UI of the front group whenever nothing is showing.
 * DismissUI clears the showing flag so the next one can appear. Once the queue drains after at
 * least one group was processed, the completion callbacks fire once. A scene change clears the
 * queue, the flags and the callbacks.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using ZalvoRo;
public class DialogUIManager:MonoBehaviour {

	/// <summary>
	/// Assigned by the first instance to run Awake.
	/// </summary>
	public static DialogUIManager Instance= null;

	public enum DialogType{
		Store=0,
		Common
	}
	public enum ShowType{
		Insert=0,
		Append
	}
	public enum SpecialTipType{
		TopSide=0,
		DownSide=1
	}
	public delegate void DialogShowCompleted();
	private SpecialTipUI nowSpecialTipUI=null;

	public event DialogUIManager.DialogShowCompleted DialogCompletedCallback;
	/// <summary>
	/// Keyed by group key, which is the ID of the UI that opened the group; a UI is removed from
	/// its list as soon as it is shown.
	/// </summary>
	private Dictionary<int, List<BaseTipUI>> DialogDic = new Dictionary<int, List<BaseTipUI>>();
	/// <summary>
	/// Update always serves index 0 of this list.
	/// </summary>
	private List<int> UILists = new List<int>();

	/// <summary>
	/// Set by Update when it shows a UI, and cleared by DismissUI or a scene change; while it is
	/// true the queue does not advance.
	/// </summary>
	private bool hasDialogShow=false;//是否有UI正在显示

	public bool HasDialogShow{
		get{ return hasDialogShow;}
		set{}
	}
	private int maxId=0;
	private bool initialized;
	/// <summary>
	/// Lets the completion callback fire once per drained queue instead of on every idle frame.
	/// </summary>
	private bool processHasStart = false;
	/// <summary>
	/// IDs start at 1 and increase by one per call; nothing here resets maxId, not even a scene
	/// change.
	/// </summary>
	public int GetId(){
		maxId=maxId+1;
		return maxId;
	}

	public void AddDialogShowCompletedCallback (DialogUIManager.DialogShowCompleted callback)
	{
		DialogCompletedCallback = (DialogUIManager.DialogShowCompleted)System.Delegate.Combine (DialogCompletedCallback,callback);
	}

	public void RemoveDialogShowCompletedCallback(DialogUIManager.DialogShowCompleted callback)
	{
		DialogCompletedCallback = (DialogShowCompleted)System.Delegate.Remove (this.DialogCompletedCallback, callback);
	}

	public void SetNowSpecialTipUI(SpecialTipUI nowSpecialTipUI){
		this.nowSpecialTipUI = nowSpecialTipUI;
	}

	/// <summary>
	/// A base tip may close while one is showing, unless the current special tip sits on the top
	/// side.
	/// </summary>
	public bool CanCloseBaseTipUI(){
		if(hasDialogShow){
			if (this.nowSpecialTipUI == null || this.nowSpecialTipUI.TipType.Equals (DialogUIManager.SpecialTipType.DownSide)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// With a dialog showing, a TopSide special tip may close but a DownSide one must wait; with no
	/// dialog showing, any current special tip may close.
	/// </summary>
	public bool CanCloseSpecialTipUI(){
		if (this.nowSpecialTipUI != null) {
			if (!this.hasDialogShow || this.nowSpecialTipUI.TipType.Equals (DialogUIManager.SpecialTipType.TopSide)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Later instances do not replace Instance, but every instance still subscribes to scene
	/// changes.
	/// </summary>
	void Awake () {
		if(Instance == null){
			Instance = this;
			DontDestroyOnLoad(Instance);
			initialized=true;
		}
		SceneManager.activeSceneChanged += SceneChangeCallback;
	}
		
	void Update(){
		if (hasDialogShow) {
			return;
		}
		if (UILists.Count > 0) {
			this.processHasStart = true;
			// Front group key.
			int key = UILists[0];
			if (!DialogDic.ContainsKey (key)) {
			} else {
				List<BaseTipUI> ui = DialogDic [key];
				// An emptied group is removed on a later idle frame, and nothing is shown in that
				// frame.
				if (ui.Count <= 0) {
					Debug.Log ("DialogUIManager Child list is empty, need removed the group!!");
					DialogDic.Remove (key);
					UILists.Remove (key);
					return;
				} else {
					BaseTipUI tipUI = ui [0];
					// While the current special tip is a Store dialog, a non-Store UI at the front
					// waits, and so does the whole queue behind it.
					if (this.nowSpecialTipUI != null && this.nowSpecialTipUI.dialogType.Equals(DialogType.Store) && !tipUI.dialogType.Equals (DialogType.Store)) {
						return;
					}
					tipUI.Show ();
					this.hasDialogShow = true;
					Debug.Log ("DialogUIManager Update show UI :" + tipUI);
					// The group key stays in UILists until the list empties, so a later UI with
					// this ParentGroup joins the same group.
					ui.RemoveAt (0);
				}
			}
		}else{
			// Reached only once UILists is empty, after Update has taken at least one group.
			if (this.processHasStart && DialogCompletedCallback != null) {
				this.processHasStart = false;
				DialogCompletedCallback.Invoke();
			}
		}

	}


	/// <summary>
	/// Every call gives the UI a new ID, even when it joins an existing group. The UI stays
	/// inactive until Update shows it.
	/// </summary>
	public bool ShowDialogUI(BaseTipUI ui, ShowType type=ShowType.Append)
	{
		if (ui == null) {
			return false;
		}
		int id = GetId ();
		ui.ID = id;
		ZalvoRo.CommonUtil.SetActiveSafe (ui.gameObject, false);
		// The UI's ParentGroup names a queued group, so the UI goes to the end of that group.
		if (UILists.Contains (ui.ParentGroup)) {
			if (!DialogDic.ContainsKey (ui.ParentGroup)) {
				Debug.LogWarning ("ShowDialogUI, DialogDic has no this UI, something error!!");
				return false;
			}
			List<BaseTipUI> list = DialogDic [ui.ParentGroup];
			list.Add (ui);
			Debug.Log ("DialogUIManager ShowDialogUI add UI :" + ui + "to parentView");
			return true;
		} else {
			// Insert puts the new group first. For example, UILists [3,5] with an Insert of UI 7
			// becomes [7,3,5], so UI 7 is shown before the rest of group 3.
			if (type == ShowType.Insert) {
				if (UILists.Count > 0) {
					UILists.Insert (0, ui.ID);
				} else {
					UILists.Add (ui.ID);
				}
			} else {
				UILists.Add (ui.ID);
			}
			DialogDic.Add (ui.ID, new List<BaseTipUI> (){ui}) ;
			Debug.Log ("DialogUIManager ShowDialogUI add UI :" + ui + "to rootView");
		}
		return true;
	}

	public bool DismissUI(BaseTipUI ui)
	{
		if (!ui)
		{
			return false;
		}
		
		// Dismissing the showing UI frees the queue, and the next Update shows the next waiting
		// UI.
		if (ui.IsShow) {
			ui.Dismiss ();
			Debug.Log ("DialogUIManager DismissUI dismiss UI :" + ui);
			this.hasDialogShow = false;
			return true;
		} else {
			Debug.LogWarning ("call DialogUIManager Dismiss, but this UI not show!!");
			// A UI that was never shown is dropped from the queue: first its own group key, then
			// its entry in its parent group, or else the group keyed by its own ID.
			if (UILists.Contains (ui.ID)) {
				UILists.Remove (ui.ID);
			}

			if (DialogDic.ContainsKey (ui.ParentGroup)) {
				List<BaseTipUI> list = DialogDic [ui.ParentGroup];
				list.Remove (ui);
			} else if (DialogDic.ContainsKey (ui.ID)) {
				DialogDic.Remove (ui.ID);
			}
		}

		return false;
	}

	void OnApplicationQuit(){
		UILists.Clear ();
		DialogDic.Clear ();
	}

	/// <summary>
	/// Subscribed in Awake; queued UIs and registered callbacks do not carry over into the new
	/// scene.
	/// </summary>
	void SceneChangeCallback(Scene scene1, Scene scene2){
		UILists.Clear ();
		DialogDic.Clear ();
		DialogCompletedCallback = null;
		this.hasDialogShow = false;
		this.processHasStart = false;
		hasDialogShow = false;
	}

}
