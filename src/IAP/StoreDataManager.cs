/*
 * Saves and loads ShopData at Store/StoreData through static methods that use one lazily created
 * instance. Saving first creates the Store/ directory in the data path. Loading gives a new, empty
 * ShopData when nothing is read.
 */
using DataManagement;
using UnityEngine;

namespace IAP
{
    public class StoreDataManager : DocsDataManager
    {
        /// <summary>
        /// Created on the first static call and kept for the rest of the run.
        /// </summary>
        static StoreDataManager instance;
        readonly string relativeFilePath = "Store/";
        readonly string fileName = "StoreData";

        static StoreDataManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new StoreDataManager();
                }
                return instance;
            }
        }

        string FilePath { get { return relativeFilePath + fileName; } }

        public static void SaveStoreData(ShopData data)
        {
            Instance.saveStoreData(data);
        }

        void saveStoreData(ShopData data)
        {
            IOUtils.CreateDirectoryInDataPath(relativeFilePath);
            SaveData(FilePath, data);
        }

        public static ShopData LoadStoreData()
        {
            return Instance.loadStoreData();
        }

        ShopData loadStoreData()
        {
            var storeData = LoadData<ShopData>(FilePath);
            if (storeData == null)
                storeData = new ShopData();
            return storeData;
        }
    }
}
