// Stand-in for the Photon PUN classic client: PhotonView and its RPCs, [PunRPC], PhotonTargets.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	public int viewID;

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, target, parameters ?? new object[0]);
	}

	internal static PhotonView Find(int viewID)
	{
		return FindObjectsOfType<PhotonView>().FirstOrDefault(v => v.viewID == viewID);
	}

	/// <summary>Calls the [PunRPC] method of that name and arity on this object's components.</summary>
	internal void ExecuteRpc(string methodName, object[] parameters)
	{
		bool found = false;
		foreach (var mb in GetComponents<MonoBehaviour>())
			foreach (var m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				// Only the parameter count is matched; PUN also checks the argument types before
				// choosing the method.
				if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true) || m.GetParameters().Length != parameters.Length) continue;
				found = true;
				try { m.Invoke(mb, parameters); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			}
		if (!found)
			Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) or @PunRPC(JS) property! Args: " + string.Join(", ", parameters.Select(p => p == null ? "null" : p.GetType().Name)));
	}
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }
