/*
 * Records a banner's name, source URL, version, link, position and new flag, so that banners can
 * be sorted by index.
 */
using UnityEngine;

namespace CrossPromo
{	
	public class BannerInfo
	{
		public string name;
		public string originalURL;
		public bool local;
		public long version;
		public string link;
		public int index;
		public bool isNew;

		public BannerInfo(string _name, long _version, string _link, string _originalUrl, int _index, bool _new)
		{
			name=_name;
			version=_version;
			link=_link;
			originalURL=_originalUrl;
			isNew=_new;
			index=_index;
		}

		//sort by index
		public static int Compare(BannerInfo _a, BannerInfo _b)
		{
			if(_a.index==_b.index)
				return 0;

			// Index 3 against index 1 returns 1, so a sort puts the index-1 banner first.
			return _a.index>_b.index ? 1 : -1;
		}
	}
}
