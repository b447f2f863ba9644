/*
 * Keeps one TreeListExHelper per TreeList instance in a static dictionary shared by the whole
 * process, so every caller passing the same grid gets the same helper.
 */
using System.Collections.Generic;
using DevExpress.XtraTreeList;
using System.Collections.Concurrent;

namespace RaldaZa.UIControl {
    public static class TreeListExUtils {
        private static IDictionary<TreeList, TreeListExHelper> _treeListDict = new ConcurrentDictionary<TreeList, TreeListExHelper>();

        public static TreeListExHelper GetExHelper(TreeList treelist) {
            TreeListExHelper helper;
            _treeListDict.TryGetValue(treelist, out helper);
            return helper;
        }

        /// <summary>
        /// Creates and registers a helper on the first request for a grid; later calls return that
        /// stored instance.
        /// </summary>
        public static TreeListExHelper FindOrCreate(TreeList treelist) {
            TreeListExHelper helper = GetExHelper(treelist);
            if (helper == null) {
			    helper = new TreeListExHelper (treelist);
                _treeListDict.Add(treelist, helper);
            }
            return helper;
        }
    }
}
