/*
 * Serializable data shapes: a list of apps, each described by string id, name, icon, image and
 * market fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TeltaNix.DiffuseX
{
	[System.Serializable]
	public class DiffuseData
	{
		public DiffuseApp[] apps;
	}

	[System.Serializable]
	public class DiffuseApp
	{
		public string name;
		public string app_id;
		public string icon_url;
		public string image_url;
		public string market_url;
	}
}
