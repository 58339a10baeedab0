/*
 * Holds one banner's metadata, keyed by app and language, with its picture name, date, source,
 * texture region and lazily loaded texture. The constructor fixes the app id and passes everything
 * else to Update, which resets the texture and can be re-run with fresher data.
 */
namespace News
{
	using UnityEngine;
	using System.IO;
	
	public class BannerInfo
	{
        readonly string app_id;
        string lang_id;
        public bool available;
        public int date;

        public string picName;

        public int position;
        public Rect uvRect;

        public BannerSource source;

        public BannerTexture texture;

		public bool isNew;

        public BannerInfo( string _langid, string _appid, int _date, string _picName, int _position, BannerSource _source )
        {
            app_id  = _appid;

            Update( _langid, _date, _picName, _position, _source );

			// Update always marks the banner new, so the constructor clears the flag afterwards;
			// only later updates leave it set.
			isNew = false;
        }

        public void Update( string _langid, int _date, string _picName, int _position, BannerSource _source )
        {
			texture = null;

            lang_id  = _langid;
            position = _position;
            picName  = _picName;
            source   = _source;
            date     = _date;
			isNew    = true;

            uvRect = new Rect( 0, 0, 1f, 1f );

            // A positive position picks a quarter-height strip over the left three quarters of the
            // texture, e.g. position 3 gives y 0.5 and height 0.25; zero or negative keeps the
            // whole image.
            if ( position > 0 )
            {
                uvRect.y = ( position - 1 ) * 0.25f;
                uvRect.height = 0.25f;
                uvRect.width = 0.75f;
            }
        }

        public bool IsAppId( string applicationId )
        {
            return app_id.CompareTo( applicationId ) == 0;
        }
        
        public bool IsLanguage( string languageId )
        {
            return lang_id.CompareTo( languageId ) == 0;
        }

        public void Write( StreamWriter stream )
        {
            stream.Write( lang_id + "|" + app_id + "|" + picName + "|" + position.ToString() + "|" );
        }
    }
}
