/*
 * Maps target names from CommonDefine to the icon sprites assigned on this component.
 * GetTargetSprite tests the name against each constant in turn and returns the field paired with
 * the first equal one, or null when the name is null, empty or unknown. Adding a target type means
 * adding a field here and a branch in that chain.
 */
using UnityEngine;

namespace ZalvoRo
{
	public class TargetConfig : MonoBehaviour
	{
		/// <summary>
		/// Serialized references; a field left unassigned in the inspector makes GetTargetSprite
		/// return null for its name.
		/// </summary>
		public Sprite m_TargetRedSprite;

		public Sprite m_TargetBlueSprite;

		public Sprite m_TargetGreenSprite;

		public Sprite m_TargetYellowSprite;

		public Sprite m_TargetOrangeSprite;

		public Sprite m_TargetPurpleSprite;

		public Sprite m_TargetIceSprite;

		public Sprite m_TargetCreamSprite;

		public Sprite m_TargetCakeSprite;

		public Sprite m_TargetGingerbreadSprite;

		public Sprite m_TargetDuckSprite;

		public Sprite m_TargetFootballSprite;

		public Sprite m_TargetFenceSprite;

		public Sprite m_TargetPectinSprite;

		/// <summary>
		/// The remaining fields are each matched to one CommonDefine target name in the same way.
		/// </summary>
		public Sprite m_TargetLineElimSprite;

		public Sprite m_TargetTNTElimSprite;

		public Sprite m_TargetUniversalSprite;

		public Sprite m_TargetLineSwapLineSprite;

		public Sprite m_TargetLineSwapTNTSprite;

		public Sprite m_TargetUniversalSwapUniversalSprite;

		public Sprite m_TargetFireFlySprite;


		/// <summary>
		/// string.Equals is an ordinal, case-sensitive comparison, so names must match the
		/// constants exactly.
		/// </summary>
		public Sprite GetTargetSprite (string targetName)
		{

			// Null and empty names skip every comparison and fall through to null.
			if (!string.IsNullOrEmpty (targetName)) {
				if (targetName.Equals (CommonDefine.Target_Red)) {
					return m_TargetRedSprite;
				} else if (targetName.Equals (CommonDefine.Target_Blue)) {
					return m_TargetBlueSprite;
				} else if (targetName.Equals (CommonDefine.Target_Green)) {
					return m_TargetGreenSprite;
				} else if (targetName.Equals (CommonDefine.Target_Yellow)) {
					return m_TargetYellowSprite;
				} else if (targetName.Equals (CommonDefine.Target_Orange)) {
					return m_TargetOrangeSprite;
				} else if (targetName.Equals (CommonDefine.Target_Purple)) {
					return m_TargetPurpleSprite;
				} else if (targetName.Equals (CommonDefine.Target_Ice)) {
					return m_TargetIceSprite;
				} else if (targetName.Equals (CommonDefine.Target_Cream)) {
					return m_TargetCreamSprite;
				} else if (targetName.Equals (CommonDefine.Target_Cake)) {
					return m_TargetCakeSprite;
				} else if (targetName.Equals (CommonDefine.Target_Gingerbread)) {
					return m_TargetGingerbreadSprite;
				} else if (targetName.Equals (CommonDefine.Target_Duck)) {
					return m_TargetDuckSprite;
				} else if (targetName.Equals (CommonDefine.Target_Football)) {
					return m_TargetFootballSprite;
				} else if (targetName.Equals (CommonDefine.Target_Fence)) {
					return m_TargetFenceSprite;
				} else if (targetName.Equals (CommonDefine.Target_Pectin)) {
					return m_TargetPectinSprite;
				} else if (targetName.Equals (CommonDefine.Target_LineElim)) {
					return m_TargetLineElimSprite;
				} else if (targetName.Equals (CommonDefine.Target_TNTElim)) {
					return m_TargetTNTElimSprite;
				} else if (targetName.Equals (CommonDefine.Target_Universal)) {
					return m_TargetUniversalSprite;
				} else if (targetName.Equals (CommonDefine.Target_LineSwapLine)) {
					return m_TargetLineSwapLineSprite;
				} else if (targetName.Equals (CommonDefine.Target_LineSwapTNT)) {
					return m_TargetLineSwapTNTSprite;
				} else if (targetName.Equals (CommonDefine.Target_UniversalSwapUniversal)) {
					return m_TargetUniversalSwapUniversalSprite;
				} else if (targetName.Equals (CommonDefine.Target_FireFly)) {
					return m_TargetFireFlySprite;
				}
			}

			// Also reached for unknown names, so callers must handle a null sprite.
			return null;
		}
	}
}
