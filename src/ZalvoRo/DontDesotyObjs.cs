/*
 * Keeps one persistent holder object: GetInstance creates it on first use and marks it
 * DontDestroyOnLoad, and AddObj parents objects under it so they survive scene loads too;
 * DestorySelf destroys the holder with its children.
 */
using UnityEngine;

namespace ZalvoRo
{
	public class DontDesotyObjs : MonoBehaviour
	{
		static DontDesotyObjs m_Instance;

		Transform mTransform;

		void Awake ()
		{
			mTransform = transform;
			m_Instance = this;
		}

		public static DontDesotyObjs GetInstance ()
		{
			if (m_Instance == null) {
				GameObject obj = new GameObject ();
				m_Instance = obj.AddComponent<DontDesotyObjs> ();
				obj.name = "DontDesotyObjs";
				DontDestroyOnLoad (obj);
			}
			return m_Instance;
		}

		public void AddObj (GameObject obj)
		{ 
            obj.transform.parent = transform;
        }

        public void DestorySelf ()

		{
			Destroy (m_Instance.gameObject);
		}
	}
}
