/*
 * Carries paging, sorting and filter state as a data contract, and computes page figures from
 * StartRow, PageSize and TotalRecords; PagedList<T> adds one page of results to the same state.
 * With PageSize 0, TotalPages and CurrentPageIndex return 0 instead of dividing by zero. Filter is
 * stored encoded in FilterBackingField, which is the serialized member.
 */
namespace Voodoo {
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using System.Collections.Generic;
    using Vodoo.Utility;
    using System;

    [DataContract]
    public class PagingOptions {

        /// <summary>
        /// Sort by column name with ASC or DESC. Multiple columns seperated by commas
        /// </summary>
        [DataMember]
        public string Sort { get; set; }

        /// <summary>
        /// Number of records to return. 0 is all
        /// </summary>
        [DataMember]
        public int PageSize { get; set; }

        /// <summary>
        /// The index of the first record to return
        /// </summary>
        [DataMember]
        public int StartRow { get; set; }

        /// <summary>
        /// Do you need to apply paging?
        /// </summary>
        [DataMember]
        public bool WithPaging { get; set; }

        /// <summary>
        /// How many records match the filter (do not include paging)?
        /// </summary>
        [DataMember]
        public int TotalRecords {
            get;
            set;
        }

        public string RecordsVerbiage {
            get {
                // The end row stops at the last record, e.g. StartRow 40, PageSize 20,
                // TotalRecords 45 gives "Records 40 to 44 of 45".
                return string.Format("Records {0} to {1} of {2}", this.StartRow, Math.Min(this.StartRow+this.PageSize, this.TotalRecords)-1, this.TotalRecords);
            }
        }
        public int TotalPages {
            get {
                if(PageSize == 0)
                    return 0;
                // Rounds up: TotalRecords 45 with PageSize 20 gives floor 2, plus 1 for the
                // remainder of 5, so 3 pages; 40 records give exactly 2.
                int totalPages =Convert.ToInt32 ( Math.Floor((decimal)this.TotalRecords / this.PageSize));
                if (this.TotalRecords % this.PageSize !=0)
                    totalPages++;

                return totalPages;
            }
        }

        public int CurrentPageIndex {
            get {
                if (this.PageSize == 0)
                    return 0;
                // Integer division maps any StartRow inside a page to that page: StartRow 45 with
                // PageSize 20 gives index 2, which is page number 3.
                return this.StartRow / this.PageSize;
            }
        }

        public int CurrentPageNumber {
            get {
                return CurrentPageIndex + 1;
            }
        }

        public bool IsFirstPage {
            get { return CurrentPageIndex == 0; }
        }

        public bool IsLastPage {
            // With no records TotalPages is 0, so page 1 already counts as the last page.
            get { return CurrentPageNumber >= TotalPages; }
        }

        public PagingOptions() {
            this.Sort = null;
            this.PageSize = 20;
            this.StartRow = 0;
            this.WithPaging = true;
        }

        [DataMember]
        public string FilterBackingField { get; set; }

        /// <summary>
        /// Not serialized itself; it round-trips through FilterBackingField, and null stays null in
        /// both directions.
        /// </summary>
        [IgnoreDataMember]
        public string Filter {
            get {
                if (FilterBackingField == null)
                    return null;
                else
                    return TextEncoder.Base64Decode(FilterBackingField);
            }
            set {
                if (value == null)
                    FilterBackingField = null;
                else
                    FilterBackingField = TextEncoder.Base64Encode(value);
            }
        }

        [DataMember]
        public string Path { get; set; }

        /// <summary>
        /// These defaults match the parameterless constructor. new PagingOptions() with no
        /// arguments binds to the parameterless one.
        /// </summary>
        public PagingOptions(string sort = null, int pageSize = 20, int startRow = 0, bool withPaging = true) {
            Sort = sort;
            PageSize = pageSize;
            StartRow = startRow;
            WithPaging = withPaging;
        }

        /// <summary>
        /// A null source yields the constructor defaults; Filter is copied through its property, so
        /// the backing value is decoded and encoded again.
        /// </summary>
        public PagingOptions(PagingOptions options) {
            if (options == null)
                options = new PagingOptions();
            this.Sort = options.Sort;
            this.PageSize = options.PageSize;
            this.StartRow = options.StartRow;
            this.WithPaging = options.WithPaging;
            this.TotalRecords = options.TotalRecords;
            this.Filter = options.Filter;
            this.Path = options.Path;
        }

        /// <summary>
        /// None turns paging off but keeps PageSize 20; None and Default build a new instance on
        /// each access, so changing one affects no other caller.
        /// </summary>
        public static PagingOptions None {
            get {
                return new PagingOptions() { WithPaging = false };
            }
        }

        public static PagingOptions Default {
            get {
                return new PagingOptions();
            }
        }
    }

    /// <summary>
    /// A page of results is itself a PagingOptions and carries its own paging state; GetState
    /// returns a plain copy of that state without Data.
    /// </summary>
    [DataContract]
    public class PagedList<T> : PagingOptions {

        public PagingOptions GetState() {
            return new PagingOptions(this);
        }

        /// <summary>
        /// Takes the defaults through the copy constructor.
        /// </summary>
        public PagedList() : base(PagingOptions.Default) {
            this.Data = new List<T>();
        }

        public PagedList(PagingOptions options) : base(options) {
            this.Data = new List<T>();
        }

        [DataMember]
        public List<T> Data { get; set; }

        /// <summary>
        /// Data-contract deserialization does not run constructors, and Data can also be set to
        /// null, so each member recreates the list before using it.
        /// </summary>
        public void Add(T entity) {
            if (this.Data == null) this.Data = new List<T>();
            this.Data.Add(entity);
        }

        public void AddRange(IEnumerable<T> list) {
            if (this.Data == null) this.Data = new List<T>();
            this.Data.AddRange(list);
        }

        public int Count() {
            if (this.Data == null) this.Data = new List<T>();
            return this.Data.Count;
        }

    }

}
