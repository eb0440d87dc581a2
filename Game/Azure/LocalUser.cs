/*
 * Azure-backed local player for Unity's social API, built on Profile. Authenticate looks up the
 * profile by id. A found profile copies its id and name in and counts as authenticated. An empty
 * reply creates the profile with AddProfile and also counts as authenticated. A reply without an
 * id does not. Afterwards the user is registered in AzurePlatform.Instance.Users, the callback
 * gets the outcome and OnAuthorized fires. With no network, nothing is requested and only the
 * callback runs, with false.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;

namespace Azure
{
	public class LocalUser : Profile, ILocalUser
	{
		private bool m_authenticated = false;
		private IUserProfile[] m_friends = null;
		
		/// <summary>
		/// Excluded from Newtonsoft.Json serialization of this object, like the other runtime-only
		/// members marked below.
		/// </summary>
		[JsonIgnore]
		public IUserProfile[] friends
		{
			get { return m_friends; }
			set { m_friends = value; }
		}

		[JsonIgnore]
		public bool authenticated
		{
			get { return m_authenticated; }
		}

		[JsonIgnore]
		public bool underage
		{
			get { return false; }
		}

        public void Authenticate(System.Action<bool> callback)
		{
            // Offline, the check stops here: m_authenticated is set false without any request, and
            // OnAuthorized is not raised.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                m_authenticated = false;
                if (callback != null)
                    callback(false);
            }
            else
            {
                AzurePlatform.Service.GetProfile(this.id,

                    delegate(string result)
                    {
                        if (!string.IsNullOrEmpty(result))
                        {
                            Hashtable json = MiniJsonExtensions.hashtableFromJson(result);

                            // A reply that parses but has no "id" leaves the user unauthenticated;
                            // name is read only with id, and becomes null if it is not a string.
                            if (json != null && json.ContainsKey("id"))
                            {
                                this.id = json["id"] as string;
                                this.userName = json["name"] as string;

                                m_authenticated = true;
                            }
                            else
                            {
                                m_authenticated = false;
                            }
                        }
                        else
                        {
                            // AddProfile gets a null callback and is not awaited, so the user
                            // counts as authenticated before the profile is known to be stored.
                            AzurePlatform.Service.AddProfile(this, null);

                            m_authenticated = true;
                        }

                        // Keyed by id, which the found-profile branch may just have replaced with
                        // the server's value; an existing entry is left as is.
                        if (!AzurePlatform.Instance.Users.ContainsKey(id))
                        {
                            AzurePlatform.Instance.Users.Add(id, this);
                        }

                        if (callback != null)
                            callback(m_authenticated);

                        // Raised after the callback, whether or not authentication succeeded.
                        if (OnAuthorized != null)
                            OnAuthorized(this);
                    }

                );
            }
		}

		public void LoadFriends(System.Action<bool> callback)
		{
		}

		/// <summary>
		/// A public delegate field, not an event; only the Authenticate reply invokes it.
		/// </summary>
		public Action<ILocalUser> OnAuthorized;
	}
}
