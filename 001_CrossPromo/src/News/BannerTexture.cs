/*
 * Lazily fetches one banner image through a coroutine run on the supplied MonoBehaviour. Reading
 * Texture starts LoadImage once and returns null until the coroutine assigns a texture, so callers
 * must read it again later; ClearTexture resets both fields so the next read loads again.
 * LoadImage tries the server, then a PNG copy in local storage, then a Resources entry, and
 * updates source to show where the image came from.
 */
namespace News
{
    using UnityEngine;
    using System.Collections;
    using System.IO;

    public class BannerTexture
    {
        private readonly MonoBehaviour   monoBehaviour;
        public readonly int                date;
        public readonly string             picName;
        public BannerSource              source;
        public bool used;

        private readonly string            newsUrl;

        private Texture2D                texture;
        private bool isLoaded;

        public BannerTexture( MonoBehaviour _monoBehaviour, int _date, string _picName, BannerSource _source, string _newsUrl )
        {
            monoBehaviour = _monoBehaviour;
            date      = _date;
            picName   = _picName;
            source    = _source;
            newsUrl   = _newsUrl;
            used      = true;

            isLoaded  = false;
        }

        public Texture2D Texture
        {
            get {
                if ( null == texture && !isLoaded )
                {
                    // Set before the coroutine starts so repeated reads during a download don't
                    // start a second one; it stays set even if every source fails, so nothing
                    // retries until ClearTexture.
                    isLoaded = true;

                    monoBehaviour.StartCoroutine( LoadImage() );
                }

                return texture;
            }
        }

        public void ClearTexture()
        {
            texture  = null;
            isLoaded = false;
        }

        private static void Log( string str )
        {
        }

        /// <summary>
        /// Accepts only a bare file name with no directory part, no invalid characters and not "."
        /// or "..", so a picture name can't point outside local storage.
        /// </summary>
        private static bool IsLocalFileName( string name )
        {
            return !string.IsNullOrEmpty( name )
                && name != "." && name != ".."
                && Path.GetFileName( name ) == name
                && name.IndexOfAny( Path.GetInvalidFileNameChars() ) < 0;
        }

        public IEnumerator LoadImage()
        {
            Log( picName + ": start downloading image" );

            // For any source other than saved, an earlier PNG copy is deleted so a stale image
            // isn't reused.
            if ( source != BannerSource.saved && IsLocalFileName( picName ) )
            {
                string filename = Utils.GetLocalStoragePath( picName.Replace( ".jpg", ".png" ) );
                FileInfo fileInfo = new FileInfo( filename );

                if ( fileInfo.Exists )
                {
                    Log( picName + ": deleting cached data :" + filename );

                    fileInfo.Delete();
                }
            }
            
            // Resources.Load takes a path without extension, so both .png and .jpg are stripped
            // for the fallback.
            string resourceName = picName.Replace( ".png", string.Empty );
            resourceName = resourceName.Replace( ".jpg", string.Empty );

            if ( source == BannerSource.server )
            {
                // Images are expected beside the news file: the news.txt part of the URL is
                // swapped for the picture name.
                string url = newsUrl.Replace( "news.txt", picName );

                Log( picName + ": loading data from server: " + url );

                WWW www = new WWW( url );

                yield return www;

                Log( picName + ": download result = " + www.error );
                
                if ( string.IsNullOrEmpty( www.error ) )
                {
                    texture = www.texture;

                    string localName = picName.Replace( ".jpg", ".png" );

                    if ( IsLocalFileName( localName ) )
                    {
                        // The download is always stored as PNG, so a .jpg picture is saved under a
                        // .png name, the same rename the delete and local-load steps apply.
                        byte[] ba = texture.EncodeToPNG();
                        string filename = Utils.GetLocalStoragePath( localName );

                        System.IO.File.WriteAllBytes( filename, ba );
                        source = BannerSource.saved;

                        Log( picName + ": saved server resource to :" + filename );
                    }
                }

                www.Dispose();
            }

            // Skipped after a successful download, since texture is then set even though source
            // has just become saved.
            if ( null == texture && source == BannerSource.saved && IsLocalFileName( picName.Replace( ".jpg", ".png" ) ) )
            {
                string url = "file://" + Utils.GetLocalStoragePath( picName.Replace( ".jpg", ".png" ) );

                Log( picName + ": loading data from local save :" + url );

                WWW www = new WWW( url );

                yield return www;

                Log( picName + ": download result = " + www.error );

                if ( string.IsNullOrEmpty( www.error ) )
                {
                    texture = www.texture;
                }

                www.Dispose();
            }

            if ( null == texture )
            {
                string innerResource = "news_cache/" + resourceName;

                Log( picName + ": loading data from resource cache :" + innerResource );

                texture = Resources.Load( innerResource ) as Texture2D;

                if ( null != texture )
                    source = BannerSource.resource;
            }

            yield break;
        }
    }
}
