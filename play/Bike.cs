using UnityEngine;
using static Play.Scenes;

namespace Play
{
	/// <summary>
	/// The bike that CustomizeVehicle dresses: the frame pieces it looks up by name, and the part prefabs it loads
	/// from Moto/Parts (tagged with their id, chassis with a handlebar) for every id of the garage lists.
	/// </summary>
	public static class Bike
	{
		public static Transform Build(string name, Transform parent)
		{
			foreach (var kind in new[] { "CHS", "ESC", "WHL" })
				for (int i = 1; i <= 3; i++)
				{
					var id = kind + "-00" + i;
					if (kind == "WHL")
						foreach (var end in new[] { "_FR", "_BK" }) Part("Moto/Parts/Wheels/" + id + end, id);
					else Part("Moto/Parts/" + (kind == "CHS" ? "Chasis/" : "Escape/") + id, id, kind == "CHS");
				}
			var moto = Obj(name, parent).transform;
			foreach (var p in new[] { "pivot_master", "manubrio", "Armason", "amortiguadores", "motor", "pivot_rueda_DI", "pivot_rueda_DR", "pivot_rueda_TI", "pivot_rueda_TD" })
				Obj(p, moto);
			return moto;
		}

		static void Part(string path, string id, bool handlebar = false)
		{
			Resources.Register(path, Prefab(id, g => { g.tag = id; if (handlebar) Obj("manubrio", g.transform); }));
		}
	}
}
