using System;
using System.Reflection;
using Tests.Support;
using UnityEngine;

namespace Tests.Live
{
    static class LiveScene
    {
        /// <summary>The managers the splash scene keeps alive: APIRequest, DataManager (its serialized config objects filled as the scene's are) and the analytics relay.</summary>
        public static APIRequest Managers(World w)
        {
            var go = new GameObject("Managers");
            var dm = go.AddComponent<DataManager>();
            foreach (var f in typeof(DataManager).GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.GetValue(dm) == null && f.FieldType.IsClass && f.FieldType.IsDefined(typeof(SerializableAttribute), false) && f.FieldType.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(dm, Activator.CreateInstance(f.FieldType));
            go.AddComponent<UsingFirebaseAuth>();
            go.AddComponent<UsingFirebaseAnalytic>();
            return go.AddComponent<APIRequest>();
        }

        /// <summary>A user of the stand-in server, signed in as the app stores it.</summary>
        public static Server.ServerUser SignIn(string prefix)
        {
            var state = World.Server.State;
            var user = state.CreateUser(prefix + Guid.NewGuid().ToString("N").Substring(0, 6));
            PlayerPrefs.SetString(DataInfo.KEY_TOKEN, state.IssueToken(user));
            PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, user.ProfileId);
            PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, user.Id);
            return user;
        }
    }
}
