/*
 * Pairs a banner's name, link and path, set by the constructor, with its scene object, component
 * and loaded flag, which start unset.
 */
using UnityEngine;

namespace CrossPromo
{	
	public class uiBanner
	{
		public string name;
		public GameObject obj;
		public CrossPromoBanner banner;
		public string path;
		public string link;
		public bool loaded;

		public uiBanner(string _name,string _link, string _path)
		{
			name=_name;			
			link=_link;
			path=_path;
		}
	}
}
