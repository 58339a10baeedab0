using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace CrossPromo
{	
	/// <summary>
	/// Host of the cross-promotion panel: gets the banner list for this app from the server, keeps it
	/// and its pictures beside pathSaveFile and hands the banners to CrossPromoUI.
	/// </summary>
	public class CrossPromo : MonoBehaviour
	{
		/// <summary>
		/// Address of the cross-promotion server (http:// or file://); the list of an app is
		/// serverUrl/{id}_{platform}_{language}.txt. Empty means no server: the saved list only.
		/// </summary>
		public static string serverUrl="";

		/// <summary>
		/// True once Init has built the panel.
		/// </summary>
		public static bool initialized { get; private set; }

		static CrossPromo instance;
		static Options options;

		// seconds the Facebook app has to take over before the page opens in the browser
		const float facebookWait=1;

		List<BannerInfo> infos=new List<BannerInfo>();
		bool paused;

		//init once
		public static void Init(Options _options)
		{
			if(instance!=null)
				return;

			options=_options;
			GameObject root=new GameObject("CrossPromo",typeof(RectTransform));
			Canvas canvas=root.AddComponent<Canvas>();
			CrossPromoUI.Build(canvas,options);
			instance=root.AddComponent<CrossPromo>();
			initialized=true;
		}

		/// <summary>
		/// Active shows the start button, None hides the panel.
		/// </summary>
		public static void SetState(State _state)
		{
			if(instance==null)
				return;

			CrossPromoUI.SetVisible(_state==State.Active);
		}

		/// <summary>
		/// Opens the Facebook page: the app first, the browser when the app did not take over.
		/// </summary>
		public static void OnFacebook()
		{
			if(instance==null)
				return;

			instance.StartCoroutine(instance.OpenFacebook());
		}

		//the list has been shown: nothing is new any more
		public static void OnListShown()
		{
			if(instance==null)
				return;

			foreach(BannerInfo info in instance.infos)
				info.isNew=false;
			instance.Save();
		}

		void Start()
		{
			StartCoroutine(Run());
		}

		void OnDestroy()
		{
			if(ReferenceEquals(instance,this))
			{
				instance=null;
				initialized=false;
			}
		}

		// the device left the app (e.g. for the Facebook app)
		void OnApplicationPause(bool _pause)
		{
			if(_pause)
				paused=true;
		}

		IEnumerator Run()
		{
			// the saved list first, then the server's, again every refreshInterval
			infos=Load();
			yield return StartCoroutine(ShowBanners());

			while(true)
			{
				yield return StartCoroutine(Download());

				if(options.refreshInterval<=0)
					yield break;
				yield return new WaitForSeconds(options.refreshInterval);
			}
		}

		IEnumerator Download()
		{
			if(string.IsNullOrEmpty(serverUrl))
				yield break;

			WWW www=new WWW(serverUrl.TrimEnd('/')+"/"+options.id+"_"+options.platform+"_"+options.language+".txt");
			yield return www;

			if(!string.IsNullOrEmpty(www.error))
			{
				Debug.LogWarning("CrossPromo: no banner list: "+www.error);
				yield break;
			}

			List<BannerInfo> list=Parse(www.text);
			foreach(BannerInfo info in list)
			{
				// seen flags stay; a picture is kept while its version stays
				BannerInfo old=infos.Find(_old => _old.name==info.name);
				info.isNew=old==null || old.isNew;
				info.local=old!=null && old.local && old.version==info.version;
			}
			infos=list;
			Save();

			yield return StartCoroutine(ShowBanners());
		}

		IEnumerator ShowBanners()
		{
			infos.Sort(BannerInfo.Compare);

			CrossPromoUI.ClearBanners();
			List<uiBanner> banners=new List<uiBanner>();
			foreach(BannerInfo info in infos)
			{
				uiBanner banner=new uiBanner(info.name,info.link,PicturePath(info));
				CrossPromoUI.AddBanner(banner);
				banners.Add(banner);
			}

			for(int i=0;i<banners.Count;i++)
				yield return StartCoroutine(LoadPicture(infos[i],banners[i]));
		}

		IEnumerator LoadPicture(BannerInfo _info, uiBanner _banner)
		{
			Texture2D texture;
			if(_info.local && _banner.path!=null && File.Exists(_banner.path))
			{
				WWW file=new WWW("file://"+_banner.path);
				yield return file;
				texture=string.IsNullOrEmpty(file.error) ? file.texture : null;
			}
			else
			{
				// once per version from the server, then from the saved copy
				WWW www=new WWW(_info.originalURL);
				yield return www;

				if(!string.IsNullOrEmpty(www.error))
				{
					Debug.LogWarning("CrossPromo: no picture for "+_info.name+": "+www.error);
					yield break;
				}

				texture=www.texture;
				if(_banner.path!=null)
				{
					File.WriteAllBytes(_banner.path,www.bytes);
					_info.local=true;
					Save();
				}
			}

			if(texture==null)
			{
				Debug.LogWarning("CrossPromo: no picture for "+_info.name);
				yield break;
			}

			Sprite sprite=Sprite.Create(texture,new Rect(0,0,texture.width,texture.height),new Vector2(0.5f,0.5f));
			CrossPromoUI.ShowBanner(_banner,new BannerData(_info.name,sprite,_info.link,_info.isNew));
		}

		IEnumerator OpenFacebook()
		{
			paused=false;
			if(!string.IsNullOrEmpty(options.urlFacebookApp))
			{
				Application.OpenURL(options.urlFacebookApp);
				yield return new WaitForSeconds(facebookWait);
			}

			if(!paused)
				Application.OpenURL(options.urlFacebookBrowser);
		}

		// one banner a line: name, version, link, picture url, index[, isNew, local], tab separated
		List<BannerInfo> Parse(string _text)
		{
			List<BannerInfo> list=new List<BannerInfo>();
			foreach(string line in _text.Split('\n'))
			{
				string[] fields=line.TrimEnd('\r').Split('\t');
				long version;
				int index;
				if(fields.Length<5 || !long.TryParse(fields[1],out version) || !int.TryParse(fields[4],out index))
				{
					if(line.Trim().Length>0)
						Debug.LogWarning("CrossPromo: bad banner line: "+line);
					continue;
				}

				// the app never promotes itself
				if(fields[0]==options.id)
					continue;

				bool isNew=true;
				bool local=false;
				if(fields.Length>6)
				{
					bool.TryParse(fields[5],out isNew);
					bool.TryParse(fields[6],out local);
				}

				BannerInfo info=new BannerInfo(fields[0],version,fields[2],fields[3],index,isNew);
				info.local=local;
				list.Add(info);
			}
			return list;
		}

		List<BannerInfo> Load()
		{
			if(string.IsNullOrEmpty(options.pathSaveFile) || !File.Exists(options.pathSaveFile))
				return new List<BannerInfo>();

			return Parse(File.ReadAllText(options.pathSaveFile));
		}

		void Save()
		{
			if(string.IsNullOrEmpty(options.pathSaveFile))
				return;

			StringBuilder text=new StringBuilder();
			foreach(BannerInfo info in infos)
			{
				text.Append(info.name).Append('\t').Append(info.version).Append('\t').Append(info.link).Append('\t');
				text.Append(info.originalURL).Append('\t').Append(info.index).Append('\t');
				text.Append(info.isNew).Append('\t').Append(info.local).Append('\n');
			}

			try
			{
				File.WriteAllText(options.pathSaveFile,text.ToString());
			}
			catch(IOException e)
			{
				Debug.LogWarning("CrossPromo: list not saved: "+e.Message);
			}
		}

		// the picture is kept beside the save file, e.g. crosspromo_<name>.png
		string PicturePath(BannerInfo _info)
		{
			if(string.IsNullOrEmpty(options.pathSaveFile))
				return null;

			string file=Path.GetFileNameWithoutExtension(options.pathSaveFile)+"_"+_info.name+".png";
			return Path.Combine(Path.GetDirectoryName(options.pathSaveFile),file);
		}
	}
}
