using UnityEngine;

[AddComponentMenu ("CyraRel/Persistant Data")]
/*
    @description: Somewhere to store notebook and achievement data on persistant object that is 
    not destroyed - need to ensure one item of this script only participates.
*/
	public class PersistantData : MonoBehaviour {
		public static PersistantData m_instance = null;
		
		public static PersistantData Instance {
			get {return m_instance;}
		}
		
		/// <summary>
		/// The first instance survives scene loads. Any later copy destroys its whole GameObject,
		/// including any other components on it.
		/// </summary>
		void Awake () {
			if (m_instance == null) {
				m_instance = this;
				DontDestroyOnLoad (gameObject);
			} else
				Destroy (gameObject);
		}
	}
