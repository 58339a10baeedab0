/*
 * One news item for an app: language, link, sort priority and new/used flags, linked to a
 * BannerInfo that supplies its image. UpdateEntry marks the entry new and drops the banner, so
 * SetBanner must follow before IsNew, SetOld, OnShown or AssignImage, which all read the banner;
 * HasBanner reports whether one is set.
 */
namespace News
{
    using UnityEngine;
    using UnityEngine.UI;


    public class NewsEntry
    {
        public readonly string     appid;
        public string              langid;
        public string              link;
        public int                 priority;
        public bool                isNew;
        public bool                used;

        // ссылка на баннер
        private BannerInfo         banner;

        public NewsEntry( string _langid, string _appid, string _link, int _priority )
        {
            appid    = _appid;
            UpdateEntry( _langid, _link, _priority );
            isNew = false;
        }

        public bool HasBanner
        {
            get { return null != banner; }
        }

        public void UpdateEntry( string _langid, string _link, int _priority )
        {
            isNew = true;

            langid   = _langid;
            link     = _link;
            priority = _priority;

            banner = null;
        }

        /// <summary>
        /// Sorts by descending priority: priorities 5 and 2 give -1, so 5 comes first; equal
        /// priorities compare as 0.
        /// </summary>
        public static int Compare( NewsEntry _a, NewsEntry _b )
        {
            if ( _a.priority == _b.priority )
                return 0;

            return (( _a.priority < _b.priority ) ? 1 : - 1 );
        }

        public bool IsNew()
        {
            // An entry counts as new when either it or its banner was updated.
            return isNew || banner.isNew;
        }

        public void SetOld()
        {
            isNew = false;
            banner.isNew = false;
        }

        public void OnShown()
        {
            isNew = false;
            banner.isNew = false;
        }

        public void SetBanner( BannerInfo info )
        {
            banner = info;
        }

        public void ClearBanner()
        {
            banner = null;
        }

        public void AssignImage( RawImage rawImage, Vector2 bannerSize )
        {
            // Reading Texture may only start the lazy load and give null until it completes.
            rawImage.texture = banner.texture.Texture;
            rawImage.uvRect  = banner.uvRect;
        }
    }
}
