/// <summary>
/// Destroys its own GameObject m_WaitTime seconds after Start, five by default.
/// </summary>
public class DestroyThisTimed:UnityEngine.MonoBehaviour {

	public float m_WaitTime = 5f;

	private void Start()
	{
		UnityEngine.Object.Destroy(this.gameObject, this.m_WaitTime);
	}

}
