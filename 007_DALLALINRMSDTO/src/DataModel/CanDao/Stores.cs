/*
 * Describes a store list result. Root wraps the Store rows together with the paging numbers pages,
 * total, page and pageSize, and each Store holds ids, brand, region ids and names, address, a
 * phone list, a wait time, a mapping code and a status. The paging numbers are stored as given, so
 * pages is not computed from total and pageSize: total 45 with pageSize 20 would give 3 pages, but
 * only if the caller sets pages to 3.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel.CanDao
{
    /// <summary>
    /// 灿道门店数据结构定义
    /// </summary>
    public class Stores
    {
        public class Root
        {
            private List<Store> _rows;
            /// <summary>
            /// Unlike its sibling properties, this one is named Rows with a capital R. Code that
            /// maps members by exact name must use that spelling, and the list is null until it is
            /// assigned.
            /// </summary>
            public List<Store> Rows
            {
                get { return _rows; }
                set { _rows = value; }
            }

            private int _pages;
            public int pages
            {
                get { return _pages; }
                set { _pages = value; }
            }

            private int _total;
            public int total
            {
                get { return _total; }
                set { _total = value; }
            }

            private int _page;
            public int page
            {
                get { return _page; }
                set { _page = value; }
            }

            private int _pageSize;
            public int pageSize
            {
                get { return _pageSize; }
                set { _pageSize = value; }
            }
        }

        public class Store
        {
            /// <summary>
            /// storeId and brandId are ints that default to 0 when absent.
            /// </summary>
            private int _storeId;
            public int storeId
            {
                get { return _storeId; }
                set { _storeId = value; }
            }

            private int _brandId;
            public int brandId
            {
                get { return _brandId; }
                set { _brandId = value; }
            }

            private string _brandName;
            public string brandName
            {
                get { return _brandName; }
                set { _brandName = value; }
            }

            private string _storeName;
            public string storeName
            {
                get { return _storeName; }
                set { _storeName = value; }
            }

            /// <summary>
            /// The province, city and district id and name pairs are stored independently. An id
            /// with a null name, or the reverse, can be represented.
            /// </summary>
            private int _provinceId;
            public int provinceId
            {
                get { return _provinceId; }
                set { _provinceId = value; }
            }

            private string _provinceName;
            public string provinceName
            {
                get { return _provinceName; }
                set { _provinceName = value; }
            }

            private int _cityId;
            public int cityId
            {
                get { return _cityId; }
                set { _cityId = value; }
            }

            private string _cityName;
            public string cityName
            {
                get { return _cityName; }
                set { _cityName = value; }
            }

            private int _districtId;
            public int districtId
            {
                get { return _districtId; }
                set { _districtId = value; }
            }

            private string _districtName;
            public string districtName
            {
                get { return _districtName; }
                set { _districtName = value; }
            }

            private string _storeAddress;
            public string storeAddress
            {
                get { return _storeAddress; }
                set { _storeAddress = value; }
            }

            /// <summary>
            /// This list is null when no numbers were supplied, and its entries are free text.
            /// </summary>
            private List<string> _phoneNumberList;
            public List<string> phoneNumberList
            {
                get { return _phoneNumberList; }
                set { _phoneNumberList = value; }
            }

            /// <summary>
            /// waitTime is an int with no unit fixed here.
            /// </summary>
            private int _waitTime;
            public int waitTime
            {
                get { return _waitTime; }
                set { _waitTime = value; }
            }

            private string _mappingCode;
            public string mappingCode
            {
                get { return _mappingCode; }
                set { _mappingCode = value; }
            }

            /// <summary>
            /// status is a plain int with no range check.
            /// </summary>
            private int _status;
            public int status
            {
                get { return _status; }
                set { _status = value; }
            }
        }
    }
}
