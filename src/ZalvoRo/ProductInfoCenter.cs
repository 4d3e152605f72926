/*
 * Holds the game's product catalogue in one instance: it loads a cached or built-in list at start,
 * replaces it with checked server lists, and sorts products into item, gold, promotion and fail
 * groups. A server list arrives through LoadingAllProduct → OnRequestSuccess →
 * GetServerProductList, or through the user-id listener. It is checked, stored with ES2 under
 * "productInfoList", then rebuilt by UpdateProductList. isUpdating and waitUpdate queue a rebuild
 * that arrives during another one. Purchase counts and "New" badge records are also kept in ES2
 * dictionaries, and the getters filter on them.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

namespace ZalvoRo
{
    /// <summary>
    /// Any code that reads the catalogue goes through _instance, which creates the store GameObject
    /// on first use.
    /// </summary>
    public class ProductInfoCenter : MonoBehaviour, IBaseRequestListener
    {
        private static ProductInfoCenter instance;

        public InitStore initStore;

        // 是否在请求数据，进入游戏时会立刻请求一次。在商店界面如果点击购买会请求一次。
        private int isLoadingProductList = 0;

        // 请求新商品监听器
        private SpePromptInfoListener spePromptInfoListener;

        // 促销界面中信息或者按钮刷新回调
        private VoidDelegate callPromotionUpdate;

        // 当前产品列表的版本号
        private int shopVersion;
        // 以前产品列表的版本号
        private int oldShopVersion;

        // 从服务器请求到的产品列表
        private ProductResp loadResp;
        // 本次获得到的产品列表
        private List<Product> serverProList;

        // 当前请求列表
        private List<Product> resp;
        // 原有商品列表
        private List<Product> proList = new List<Product>();
        // 金币商品列表
        private List<Product> goldProList = new List<Product>();
        // 促销商品
        private Product promotionProduct;
        // 失败抢购商品
        private Product failProduct;

        // 是否在更新商品列表，有多个异步线程，正在更新List时再次调用
        // 会报 List 异步请求错误。
        private bool isUpdating = false;
        // 要等待更新的方法
        private VoidDelegate waitUpdate;


        // - - - - 一下方法和属性用于判断图标是否需要提示购买 New
        // DictionarySave，所有曾经购买的商品 ID 和购买次数
        Dictionary<string, int> proSellList;
        // 用于记录商品是否被点击过的集合
        Dictionary<int, ProductShowRecord> proShowList;

        /// <summary>
        /// Lazy creation: it finds or builds the "FruitGoStore" object together with the StoreImage
        /// prefab and the store components, then makes sure it has a ProductInfoCenter.
        /// </summary>
        public static ProductInfoCenter _instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject _prefeb = GameObject.Find("FruitGoStore");
                    if (_prefeb == null)
                    {
                        _prefeb = new GameObject("FruitGoStore");
                        GameObject temp = Instantiate(Resources.Load<GameObject>("Config/StoreImage"));
                        temp.transform.SetParent(_prefeb.transform);
                        _prefeb.AddComponent<FruitGoStore>();
                        _prefeb.AddComponent<FBAchievementShareControl>();
                    }

                    ProductInfoCenter temp1 = _prefeb.GetComponent<ProductInfoCenter>();
                    if (temp1 == null)
                    {
                        temp1 = _prefeb.AddComponent<ProductInfoCenter>();
                    }
                    // Awake is called by hand so that instance is set before returning. If Unity
                    // has already run Awake on AddComponent, this second call does nothing,
                    // because only a different component gets destroyed.
                    temp1.Awake();
                }
                return instance;
            }
        }
        void Awake()
        {
            if (instance == null)
            {
                instance = this;
                // The component is enabled again so that Unity still calls Start, which loads the
                // lists.
                if (!this.enabled)
                {
                    this.enabled = true;
                }
            }
            else if (!instance.Equals(this))
            {
                // Only the component is destroyed, not the shared GameObject, so a duplicate never
                // removes the store object.
                Destroy(this);
            }

        }
        /// <summary>
        /// The order matters: both saved dictionaries and resp must be loaded before
        /// UpdateProductList reads them. Both version fields are still 0 here, so the New-record
        /// step is skipped until a server list sets them.
        /// </summary>
        void Start()
        {
            this.spePromptInfoListener = new SpePromptInfoListener();

            // Once a user id is known, GetServerProductList runs in state 0 and takes the list the
            // operation manager already holds.
            UserManager.Instance.AddUserIdReqListener(GetServerProductList);
            // 获取玩家所购物品记录
            ReadSellList();
            // 获取商品点击记录
            ReadClickList();
            // 启动时加载一遍商品信息，如果尚未请求过服务器，加载自带的默认商品信息文件；如果请求过服务器，加载临时文件。
            LoadBufferProductInfo();

            UpdateProductList();
        }
        public void LoadingAllProduct()
        {
            // A second call while a request is pending (state 1 or 2) is ignored with a log, so
            // only one request is ever in flight.
            if (isLoadingProductList == 0)
            {
                isLoadingProductList = 1;
                UserManager.Instance.mOperationManager.GetProductListInfo(this);
            }
            else
            {
                Debug.Log("ProductInfoCenter: ProductInfo is Loading. （信息处理中，不能频繁请求）");
            }
        }
        public void OnRequestSuccess(object loadResp)
        {
            this.loadResp = loadResp as ProductResp;
            // State 2 tells GetServerProductList to use loadResp instead of the operation
            // manager's list.
            isLoadingProductList = 2;
            GetServerProductList();
        }
        public void OnRequestError(object obj, string errorCode, string msg)
        {
            Debug.Log("ProductInfoCenter: Get Server Product Information error.\n" + "error: " + errorCode + "\nmsg: " + msg);
            // Going back to 0 lets LoadingAllProduct send another request. No list is changed on
            // error.
            isLoadingProductList = 0;
        }


        public void LoadingNewProduct()
        {
            UserManager.Instance.mOperationManager.GetSpePromptInfo(this.spePromptInfoListener);
        }

        /// <summary>
        /// Appends the special-prompt products to resp without rebuilding the grouped lists. A
        /// showType of 2 or 3 takes the promotion or fail slot, and the last match of each wins.
        /// </summary>
        public void GetNewProductList(SpePromptInfoResp newLoadResp)
        {
            List<Product> tempNewProList = new List<Product>();
            Product tempPromotionPdt = null;
            Product tempFailPdt = null;
            foreach (var tempPdt in newLoadResp.productList)
            {
                tempNewProList.Add(tempPdt);
                resp.Add(tempPdt);

                int showType;
                if (int.TryParse(tempPdt.showType, out showType))
                {
                    if (showType == 2)
                    {
                        tempPromotionPdt = tempPdt;
                    }
                    else if (showType == 3)
                    {
                        tempFailPdt = tempPdt;
                    }
                }
            }

            // promotionProduct is overwritten even with null when the response has no showType 2
            // product, while failProduct keeps its old value unless a new one came.
            this.promotionProduct = tempPromotionPdt;
            if (tempFailPdt != null)
            {
                this.failProduct = tempFailPdt;
            }

            if (newLoadResp.promInfo != null)
            {
                UserManager.Instance.mOperationManager.promInfo = newLoadResp.promInfo;
            }
            if (newLoadResp.add5PromInfo != null)
            {
                UserManager.Instance.mOperationManager.mAdd5PromInfo = newLoadResp.add5PromInfo;
            }
            
            Debug.Log("开始请求，初始化新商品。");
            if (this.initStore != null)
            {
                // Only the new products are passed to initStore and to the image download, not the
                // whole catalogue.
                this.initStore(tempNewProList);//调用初始化商品
            }
            Debug.Log("ProductInfoCenter: DownLoad new Pirture.");
            StoreImage._instance.DownLoadProductImage(tempNewProList);
            
            if (this.callPromotionUpdate != null)
            {
                this.callPromotionUpdate();
            }
        }

        

        /// <summary>
        /// Callbacks are multicast: each registration adds one more handler, and each must be
        /// removed with RemoveCallPromotionUpdate.
        /// </summary>
        public void CallPromotionUpdate(VoidDelegate callback)
        {
            this.callPromotionUpdate += callback;
        }
        public void RemoveCallPromotionUpdate(VoidDelegate callback)
        {
            this.callPromotionUpdate -= callback;
        }

        /// <summary>
        /// 从服务器请求商品列表，既自动调用，将请求到的信息与原有商品信息对比
        /// 如果发现服务器商品列表中有本地没有的商品，将本地商品标记为New。
        /// </summary>
        private void GetServerProductList()
        {
            // State 2 takes the response and resets to 0. A null loadResp gives a null list, which
            // the check below rejects.
            if (isLoadingProductList == 2)
            {
                this.serverProList = loadResp == null ? null : loadResp.productList;
                isLoadingProductList = 0;
            }
            else if (isLoadingProductList == 0)
            {
                serverProList = ((UserManager.Instance.mOperationManager != null) && UserManager.Instance.mOperationManager.ProductList != null) ? UserManager.Instance.mOperationManager.ProductList : null;
            }
            else
            {
                // State 1 means a full request is still pending, so the listener path waits for
                // its response.
                Debug.Log("ProductInfoCenter: isLoadingProductList == 1.（三期接口二正在请求中）");
                return;
            }

            // 获取商品版本号
            if (int.TryParse(UserManager.Instance.ProdtctVersion, out this.shopVersion) && int.TryParse(UserManager.Instance.OldProductVersion, out this.oldShopVersion))
            {
                // 验证商品信息正确性
                if (CheckServerProductList(serverProList))
                {
                    if(!isUpdating)
                    {
                        UpdateRespList();
                    }
                    else
                    {
                        // Only one update is queued. A later arrival replaces it, and because
                        // UpdateRespList reads serverProList when it runs, the newest list is the
                        // one applied.
                        this.waitUpdate = new VoidDelegate(UpdateRespList);
                    }
                }
                else
                {
                    Debug.Log("ProductInfoCenter: Verify the information error.");
                }
            }
            else
            {
                Debug.LogError("ProductInfoCenter: ShopVersion is error. shopVersion( " + UserManager.Instance.ProdtctVersion + " ), oldShopVersion( " + UserManager.Instance.OldProductVersion + " ).");
                return;
            }
        }
        /// <summary>
        /// Swaps the checked server list into resp and saves it, so the next launch starts from
        /// this list instead of the built-in file.
        /// </summary>
        private void UpdateRespList()
        {
            resp = this.serverProList;
            // 保存最新的商品列表
            // 并且替换掉上次保存的列表

            ProductResp sinProList = new ProductResp(resp);
            ES2.Save(JsonMapper.ToJson(sinProList), "productInfoList");
                
            // 更新商品列表
            UpdateProductList();
        }

        /// <summary>
        /// 烤炉服务器列表是否正确
        /// 显示商品最低为1个，显示详情的商品不可超过1个，兑换金币和生命的商品只能有一个。
        /// </summary>
        /// <param name="serverProList"></param>
        /// <returns></returns>
        private bool CheckServerProductList(List<Product> serverProList)
        {
            // A list passes only if every product has an orderNo, a thirdId other than "NotExist",
            // at least one prop and four integer fields, with updateVersion ≥ 0. Then it needs at
            // least one showType 1, at most one showType 2 and exactly one showType 3. For
            // example, showTypes 1,1,3 pass; 1,3,3 fail.
            if (serverProList == null || serverProList.Count == 0)
            {
                Debug.Log("ProductInfoCenter: serverProList is null or 0. ");
                return false;
            }

            bool isLegal = false;

            int normProsCount = 0;
            int detialProsCount = 0;
            int promotionProsCount = 0;

            int pdtCount = serverProList.Count;
            for (int i = 0; i < pdtCount; i++)
            {
                Product temp = serverProList[i];
                // 判断三期接口是否填写正确
                if (temp.orderNo == null || temp.orderNo == "" || temp.thirdId == null || temp.thirdId == "" || temp.thirdId.Equals("NotExist") || temp.propList.Length == 0)
                {
                    // Resetting the counters makes the final test fail, so one bad product rejects
                    // the whole list.
                    normProsCount = 0;
                    detialProsCount = 0;
                    promotionProsCount = 0;

                    break;
                }

                int type;
                int show;
                int unionID;
                int updateVersion;
                // Other showType values such as 4 pass parsing but are counted nowhere, so they
                // neither help nor block the list.
                if (int.TryParse(temp.showType, out show) && int.TryParse(temp.proClass, out type) && int.TryParse(temp.type, out unionID) && int.TryParse(temp.updateVersion, out updateVersion) && updateVersion >= 0)
                {
                    if (show == 1)
                    {
                        normProsCount++;
                    }
                    else if (show == 2)
                    {
                        detialProsCount++;
                    }
                    else if (show == 3)
                    {
                        promotionProsCount++;
                    }
                }
                else
                {
                    normProsCount = 0;
                    detialProsCount = 0;
                    promotionProsCount = 0;
                    break;
                }
            }

            if (normProsCount >= 1 && (detialProsCount <= 1) && promotionProsCount == 1)
            {
                isLegal = true;
            }
            else
            {
                // The counts are joined with no separator, so 2, 0 and 1 log as "201".
                Debug.Log("ProductInfoCenter: isNotLegal. " + normProsCount + detialProsCount + promotionProsCount);
            }
            return isLegal;
        }

        /// <summary>
        /// 加载本地商品信息
        /// </summary>
        private void LoadBufferProductInfo()
        {
            // 每次启动游戏，读取本地商品列表
            Debug.Log("ProductInfoCenter: Load local product information.");
            // A key that is missing or empty both fall back to the built-in
            // DefaultProductListJson, which is also saved under the key for later launches.
            if (ES2.Exists("productInfoList"))
            {
                string s = ES2.Load<string>("productInfoList");
                if (string.IsNullOrEmpty(s))
                {
                    TextAsset defaultJson = Resources.Load<TextAsset>("Store/DefaultProductListJson");
                    Debug.Log("ProductInfoCenter: defaultJson\n" + defaultJson.text);
                    resp = JsonMapper.ToObject<ProductResp>(defaultJson.text).productList;
                    ES2.Save(defaultJson.text, "productInfoList");
                }
                else
                {
                    Debug.Log("ProductInfoCenter: ES2\n" + s);
                    resp = JsonMapper.ToObject<ProductResp>(s).productList;
                }
            }
            else
            {
                TextAsset defaultJson = Resources.Load<TextAsset>("Store/DefaultProductListJson");
                Debug.Log("ProductInfoCenter: defaultJson\n" + defaultJson.text);
                resp = JsonMapper.ToObject<ProductResp>(defaultJson.text).productList;
                ES2.Save(defaultJson.text, "productInfoList");
            }
        }
        /// <summary>
        /// Rebuilds the item and gold lists from resp. showType 1 products are split by proClass (1
        /// item, 2 gold, others dropped), and showType 2 and 3 fill the promotion and fail slots,
        /// the last match winning. int.Parse throws on non-numeric fields, and only server lists
        /// are checked for that.
        /// </summary>
        private void UpdateProductList()
        {
            isUpdating = true;
            // 移除缓存
            goldProList.Clear();
            proList.Clear();

            // ------- Find the Different Prpduct. ------- //
            int pdtCount = resp.Count;
            for (int i = 0; i < pdtCount; i++)
            {
                Product temp = resp[i];
                int showType = int.Parse(temp.showType);
                if (showType == 1)
                {
                    int proType = int.Parse(temp.proClass);
                    if (proType == 1)
                    {
                        proList.Add(temp);
                    }
                    else if (proType == 2)
                    {
                        goldProList.Add(temp);
                    }
                }
                else if (showType == 2)
                {
                    this.promotionProduct = temp;
                }
                else if (showType == 3)
                {
                    this.failProduct = temp;
                }
            }

            // ------- Sorted By SortID. ------- //
            proList.Sort();
            goldProList.Sort();

            Debug.Log("开始请求，初始化商店。");
            if (this.initStore != null)
            {
                // initStore gets resp with duplicate thirdIds removed, not just the showType 1
                // lists.
                this.initStore(GetAllProduct());     //调用初始化
            }
            
            Debug.Log("去服务器下载图片。");
            //服务器下载图片保存到ES2
            StoreImage._instance.DownLoadProductImage(resp);
            
            // 如果当前商品列表与原始文件不一致，要重新生成 New 列表。
            if (shopVersion != oldShopVersion)
            {
                CheckProductListUpdate(proList, oldShopVersion == -1);
                CheckProductListUpdate(goldProList, oldShopVersion == -1);
                UpdateProductShowList();
            }
            isUpdating = false;
            // The queued delegate is copied and cleared before it is invoked, so if it queues
            // another update, that one is not wiped out. isUpdating is already false, so the
            // queued UpdateRespList rebuilds at once.
            if (waitUpdate != null)
            {
                VoidDelegate queued = waitUpdate;
                waitUpdate = null;
                queued();
            }
        }



        #region New 集合维护
        /// <summary>
        /// 从游戏自带文件或者ES2中获得购买记录
        /// </summary>
        private void ReadSellList()
        {
            // The purchase record maps a product id to a running count. On first run an empty
            // dictionary is saved, so the key exists from then on.
            if (ES2.Exists("ProductSellInfoList"))
            {
                proSellList = ES2.LoadDictionary<string, int>("ProductSellInfoList");
            }
            else
            {
                proSellList = new Dictionary<string, int>();
                ES2.Save(proSellList, "ProductSellInfoList");
            }
        }

        /// <summary>
        /// 从全部缓存中装载点击信息
        /// </summary>
        private void ReadClickList()
        {
            // Records are stored as JSON strings and keyed again by each record's own proId, not
            // by the stored key.
            proShowList = new Dictionary<int, ProductShowRecord>();
            if (ES2.Exists("ProductClickInfoList"))
            {
                Dictionary<int, string> tempDic = ES2.LoadDictionary<int, string>("ProductClickInfoList");
                foreach (var item in tempDic.Values)
                {
                    ProductShowRecord temp = JsonMapper.ToObject<ProductShowRecord>(item);
                    if (temp != null)
                    {                        
                        proShowList.Add(temp.proId, temp);
                    }
                }                
            }
        }
        #endregion

        #region 一组返回当前商品列表的方法
        public Product GetPromotionProduct()
        {
            return this.promotionProduct;
        }
        /// <summary>
        /// A promotion is returned for the store only when its type is "6" or "8" and
        /// IsCanShowPromotion passes. Otherwise the result is null.
        /// </summary>
        public Product GetStorePromotionProduct()
        {
            if (this.promotionProduct != null)
            {
                if (this.promotionProduct.type.Equals("6") || this.promotionProduct.type.Equals("8"))
                {
                    if (IsCanShowPromotion(this.promotionProduct))
                    {
                        return this.promotionProduct;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Needs promInfo from the operation manager. promInfo type "7" counts as one-time and
        /// skips the time window. Otherwise, if both start and end times parse, the current time
        /// must lie in the window, and times that fail to parse skip the window check. It then also
        /// requires PromotionTip.IsProductPrepared to pass.
        /// </summary>
        public bool IsCanShowPromotion(Product product)
        {
            if (UserManager.Instance.mOperationManager == null || UserManager.Instance.mOperationManager.promInfo == null)
            {
                Debug.LogWarning("引导去广告，尝试展示促销失败，找不到下发的促销信息");
                return false;
            }

            PromInfo promInfo = UserManager.Instance.mOperationManager.promInfo;
            
            bool isTypeOneTime = promInfo.type == "7";
            
            long startTime = 0;
            long endTime = 0;
            bool isTypeTimeLimit = long.TryParse(promInfo.startTime, out startTime) && long.TryParse(promInfo.endTime, out endTime) && !isTypeOneTime;
            if (!isTypeOneTime && isTypeTimeLimit && !Entrance.IsAviliablePeriod(startTime, endTime))
            {
                Debug.LogWarning("引导去广告，尝试展示促销失败，当前促销为限时促销，并且促销不在有效期内");
                return false;
            }

            if (!PromotionTip.IsProductPrepared(PromotionTip.GetProduct(), promInfo, false))
            {
                return false;
            }

            return true;
        }
        public Product GetFailPromotionProduct()
        {
            return this.failProduct;
        }
        /// <summary>
        /// 获取道具列表
        /// </summary>
        /// <returns></returns>
        public List<Product> GetProductList()
        {
            return GetCanShowList(proList);
        }

        /// <summary>
        /// 获取金币列表
        /// </summary>
        /// <returns></returns>
        public List<Product> GetGoldProList()
        {
            return GetCanShowList(goldProList);
        }
        
        /// <summary>
        /// 获取全部的商品（用于初始化商店）
        /// </summary>
        /// <returns></returns>
        public List<Product> GetAllProduct()
        {
            // Keeps the first product for each thirdId, in resp order. For example, thirdIds A, B,
            // A give A, B. Each item is compared with every product kept so far.
            List<Product> tempList = new List<Product>();
            int pdtCount = resp.Count;
            for (int i = 0; i < pdtCount; i++)
            {
                bool temp1 = true;
                foreach (var item in tempList)
                {
                    if (resp[i].thirdId.Equals(item.thirdId))
                    {
                        temp1 = false;
                        break;
                    }
                }
                if (temp1)
                    tempList.Add(resp[i]);
            }

            return tempList;
        }

        /// <summary>
        /// type 0 returns the first thirdId match. Otherwise it prefers a match with that type and
        /// falls back to the first thirdId match. For example, X type 3 then X type 5: type 5
        /// returns the second entry, and type 9 returns the first.
        /// </summary>
        public Product GetProduct(string id, int type = 0)
        {
            Product proResult = null;
            foreach (var temp in resp)
            {
                if (temp.thirdId.Equals(id))
                {
                    if (proResult != null && (type != 0 && int.Parse(temp.type) != type))
                    {
                        continue;
                    }
                    proResult = temp;
                    if (type == 0 || int.Parse(temp.type) == type)
                    {
                        break;
                    }
                }
            }
            return proResult;
        }
        public Product GetProductByProductId(string productId)
        {
            if (string.IsNullOrEmpty(productId))
            {
                return null;
            }
            foreach (var temp in resp)
            {
                // This matches on id, while GetProduct matches on thirdId.
                if (temp.id.Equals(productId))
                {
                    return temp;
                }
            }
            return null;
        }

        public bool isCanShow(Product product)
        {
            if (product == null)
            {
                return false;
            }

            // Products of type "4" or "7" are hidden once their thirdId is in the purchase record.
            // All other types always show.
            if (product.type.Equals("4") || product.type.Equals("7"))
            {
                //股票化,不需要购买
                bool isExits = proSellList.ContainsKey(product.thirdId);
                return !isExits;
            }
            return true;
        }

        /// <summary>
        /// 按照策划排序策略获取商品列表
        /// </summary>
        /// <param name="list">策划表的返回策略</param>
        /// <returns>商品策略</returns>
        private List<Product> GetCanShowList(List<Product> list)
        {
            List<Product> tempResults = new List<Product>();
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                if (isCanShow(list[i]))
                {
                    tempResults.Add(list[i]);
                }
            }
            // Sorted again after filtering, so callers get a new ordered list and never the
            // internal one.
            tempResults.Sort();

            return tempResults;
        }

        #endregion

        #region 商品大小提示方法
        /// <summary>
        /// Adds num to the stored count, or creates it, and saves at once. isCanShow looks this
        /// record up by thirdId.
        /// </summary>
        public void UpdateSellList(string proId, int num)
        {
            if (proSellList.ContainsKey(proId))
            {
                proSellList[proId] += num;
            }
            else
            {
                proSellList.Add(proId, num);
            }
            ES2.Save(proSellList, "ProductSellInfoList");
        }
        /// <summary>
        /// 判断商店按钮是否可以展示（有商品以及促销、抢购按钮不算入商品列表）
        /// </summary>
        /// <returns></returns>
        public bool isCanShowStoreUI()
        {
            // Only the item and gold lists count, so a catalogue with just promotion or fail
            // products hides the store button.
            if (goldProList.Count == 0 && proList.Count == 0)
            {
                return false;
            }
            return true;
        }

        #region New 点击维护
        public void UpdateClickList(string proId)
        {
            // proId must be numeric or int.Parse throws. A known product is marked as shown and
            // the whole record set is saved.
            if (proShowList.ContainsKey(int.Parse(proId)))
            {
                proShowList[int.Parse(proId)].isShown = true;
                UpdateProductShowList();
            }
            else
            {
                Debug.Log("ProductInfoCenter: Call error, this Product not exist!");
            }
        }
        public bool isCanShowNew(Product product)
        {
            if (product == null)
            {
                Debug.LogError("FruitGoStore: LocalClickListCount -- product is null !");
                return false;
            }

            // After a first install (old version -1) no badges are shown. Before any server
            // version is parsed, the field is 0 and records decide.
            if (oldShopVersion == -1)
            {
                return false;
            }

            if (proShowList.ContainsKey(int.Parse(product.id)))
            {
                return !proShowList[int.Parse(product.id)].isShown;
            }
            else
            {
                Debug.Log("ProductInfoCenter: Call error, this Product not exist!");
                return false;
            }
        }


        public bool StoreIconCanShowNew()
        {
            if (proList.Count == 0 && goldProList.Count == 0)
            {
                return false;
            }

            foreach (var item in proList)
            {
                if (isCanShowNew(item))
                    return true;
            }
            foreach (var item in goldProList)
            {
                if (isCanShowNew(item))
                    return true;
            }

            return false;
        }
        /// <summary>
        /// One badge record per product id: the updateVersion last seen and whether the player has
        /// clicked it since.
        /// </summary>
        private class ProductShowRecord
        {
            public int proId;
            public int versionCode;
            public bool isShown;

            /// <summary>
            /// The empty constructor is used when JsonMapper rebuilds records from the saved
            /// strings.
            /// </summary>
            public ProductShowRecord()
            {
            }

            public ProductShowRecord(Product pro, bool isfirst)
            {
                proId = int.Parse(pro.id);
                versionCode = int.Parse(pro.updateVersion);
                isShown = isfirst;
            }
        }
        /// <summary>
        /// A known product whose updateVersion rose gets its badge again. For example, a record at
        /// version 2 and a product at version 3 sets isShown to false. Equal or lower versions are
        /// left alone, and unknown products get a new record.
        /// </summary>
        private void CheckProductListUpdate(List<Product> productList, bool isfirst)
        {
            foreach (var item in productList)
            {
                if (proShowList.ContainsKey(int.Parse(item.id)))
                {
                    if (proShowList[int.Parse(item.id)].versionCode < int.Parse(item.updateVersion))
                    {
                        ProductShowRecord temp = proShowList[int.Parse(item.id)];
                        temp.versionCode = int.Parse(item.updateVersion);
                        temp.isShown = false;
                    }
                }
                else
                {
                    ProductShowRecord temp = new ProductShowRecord(item, isfirst);
                    proShowList.Add(temp.proId, temp);
                }
            }
        }

        /// <summary>
        /// The whole record set is written again on each save, each record as JSON keyed by proId.
        /// </summary>
        private void UpdateProductShowList()
        {
            Dictionary<int, string> tempDI = new Dictionary<int, string>();
            foreach (var item in proShowList.Values)
            {
                tempDI.Add(item.proId, JsonMapper.ToJson(item));
            }
            ES2.Save(tempDI, "ProductClickInfoList");
        }
        #endregion




        #endregion

    }
}
