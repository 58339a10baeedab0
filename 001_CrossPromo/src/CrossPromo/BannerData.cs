/*
 * Holds one banner's sprite, name, link and new flag, each set by the constructor.
 */
using UnityEngine;

namespace CrossPromo
{	
	public class BannerData
	{
		public Sprite sprite;
		public string name;
		public string link;

		public bool isNew;

		public BannerData(string _name, Sprite _sprite, string _link,bool _new)
		{
			sprite=_sprite;
			name=_name;
			link=_link;
			isNew=_new;

		}
	}
}
