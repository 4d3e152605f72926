// The store images (prefab Resources/Config/StoreImage): the shop's
// pictures, downloaded product images by URL and the prop icons the prefab holds.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalvoRo
{
    public class StoreImage : MonoBehaviour
    {
        public static StoreImage _instance;

        /// <summary>
        /// Prop icons by server prop id, one-based: id 1 (coins) is element 0, id 9 (unlimited
        /// lives) element 8.
        /// </summary>
        public Sprite[] m_PropsSprites;

        // Downloaded product pictures by picUrl, and the URLs still downloading.
        private readonly Dictionary<string, Sprite> proImages = new Dictionary<string, Sprite>();
        private readonly List<string> loadingUrls = new List<string>();

        private VoidDelegate imageLoadOver;

        void Awake()
        {
            _instance = this;
        }

        public void AddImageLoadOverCallBack(VoidDelegate callBack)
        {
            imageLoadOver += callBack;
        }

        public void RemoveImageLoadOverCallBack(VoidDelegate callBack)
        {
            imageLoadOver -= callBack;
        }

        /// <summary>
        /// Downloads the pictures not held yet; the callbacks run once this batch brought any.
        /// </summary>
        public void DownLoadProductImage(List<Product> products)
        {
            if (products != null)
            {
                StartCoroutine(DownLoad(new List<Product>(products)));
            }
        }

        private IEnumerator DownLoad(List<Product> products)
        {
            bool loaded = false;
            foreach (Product product in products)
            {
                string url = product.picUrl;
                if (string.IsNullOrEmpty(url) || proImages.ContainsKey(url) || loadingUrls.Contains(url))
                {
                    continue;
                }
                loadingUrls.Add(url);
                WWW www = new WWW(url);
                yield return www;
                loadingUrls.Remove(url);
                if (string.IsNullOrEmpty(www.error))
                {
                    Texture2D texture = new Texture2D(1, 1);
                    www.LoadImageIntoTexture(texture);
                    proImages[url] = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one / 2);
                    loaded = true;
                }
                else
                {
                    Debug.LogWarning("StoreImage: download failed " + url + " : " + www.error);
                }
                www.Dispose();
            }
            if (loaded && imageLoadOver != null)
            {
                imageLoadOver();
            }
        }

        /// <summary>
        /// The downloaded picture, or null while it is not loaded.
        /// </summary>
        public Sprite GetProImage(string picUrl)
        {
            Sprite sprite;
            if (string.IsNullOrEmpty(picUrl) || !proImages.TryGetValue(picUrl, out sprite))
            {
                return null;
            }
            return sprite;
        }

        /// <summary>
        /// The icon of a server prop id; null when the prefab has none for it.
        /// </summary>
        public Sprite GetPropsImage(int propId)
        {
            if (m_PropsSprites != null && propId > 0 && propId <= m_PropsSprites.Length)
            {
                return m_PropsSprites[propId - 1];
            }
            return null;
        }
    }
}
