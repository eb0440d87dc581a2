using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// The profile screen: five slots, each a button ("Profile0" sends "OnProfile0" to
		/// ProfileSelectScript) over the slot's name; reached from the options menu's "Profiles".
		/// </summary>
		static partial void FrontendProfiles(Transform root, Camera cam)
		{
			Button("Profiles", root.Find("OptionsMenu"), 0, 1.5f, "fe_profiles");

			FrontEndPanel panel = Panel<FrontEndPanel>("ProfileSelect", root);
			Label("ProfileSelectTitle", panel.transform, 0, 3.0f, "fe_profiles");
			ProfileSelectScript script = panel.gameObject.AddComponent<ProfileSelectScript>();
			script.profileNames = new TextMesh[5];
			for(int i = 0; i < 5; i++)
			{
				FrontEndButton slot = Button("Profile" + i, panel.transform, 0, 2.0f - i * 0.8f, null);
				slot.textItem = Text("Profile" + i + "Name", slot.transform, 0, 0, string.Empty);
				script.profileNames[i] = slot.textItem;
			}
		}
	}
}
