using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The win-streak bubble effect (Prefabs/UI/BuddlePartice). It holds one bubble set per place it
/// is shown: 0 on the map's win-streak icon, 1 on the win-streak main dialog.
/// </summary>
public class BubbleParticleController : MonoBehaviour
{
    // Indexed by state; set in the prefab.
    public List<GameObject> m_Bubbles;

    /// <summary>
    /// Shows the bubble set of the given state and hides the others.
    /// </summary>
    public void SetBubble(int state)
    {
        if (m_Bubbles == null)
        {
            return;
        }
        for (int i = 0; i < m_Bubbles.Count; i++)
        {
            if (m_Bubbles[i] != null)
            {
                m_Bubbles[i].SetActive(i == state);
            }
        }
    }
}
