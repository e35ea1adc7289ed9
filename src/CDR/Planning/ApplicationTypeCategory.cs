namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A category of application types. Categories form a tree under the root category (key 1).
	/// </summary>
	public interface IApplicationTypeCategory : IBusinessComponent
	{
		int ApplicationTypeCategoryKey { get; set; }
		string CategoryName { get; set; }
		IApplicationTypeCategory ParentCategory { get; }
		Result Load();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ApplicationTypeCategory component.
	/// </summary>
	public class ApplicationTypeCategory : BusinessComponent, IApplicationTypeCategory
	{
		private IApplicationTypeCategory m_ParentCategory;

		/// <summary>The key of the category.</summary>
		public int ApplicationTypeCategoryKey { get; set; }

		/// <summary>The name shown for the category.</summary>
		public string CategoryName { get; set; }

		/// <summary>The category this one is filed under.</summary>
		public IApplicationTypeCategory ParentCategory
		{
			get
			{
				// Never returns null: an empty category object stands in for the parent until one
				// is loaded.
				if (m_ParentCategory == null)
					m_ParentCategory = new ApplicationTypeCategory();
				return m_ParentCategory;
			}
		}

		/// <summary>Loads the category by its key, or by its name when no key is set; NoDataFound when there is none.</summary>
		public Result Load()
		{
			// A set key wins over the name; with neither a key nor a name this loads by key 0.
			if (ApplicationTypeCategoryKey != 0 || string.IsNullOrEmpty(CategoryName))
				return LoadByKey();

			ApplicationTypeCategoryCollection categories = new ApplicationTypeCategoryCollection();
			DBOperativeCollection criteria = new DBOperativeCollection();
			criteria.Add(new IDOperativeByCommonID("CDR.Planning", "ApplicationTypeCategory.CategoryName", ComparisonOperator.Equal, CategoryName));
			Result result = categories.Load(criteria);
			if (result.IsNoDataFound || !result.IsSuccess)
				return result;

			// Only the first category of that name is used.
			ApplicationTypeCategoryKey = categories[0].ApplicationTypeCategoryKey;
			return LoadByKey();
		}
	}

	/// <summary>
	/// The categories filed directly under one parent category.
	/// </summary>
	public interface IApplicationTypeCategoryCollection : System.Collections.IEnumerable
	{
		int ParentCategory { get; set; }
		Result Load();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ApplicationTypeCategoryCollection component.
	/// </summary>
	public class ApplicationTypeCategoryCollection : BusinessComponentCollection<ApplicationTypeCategory>, IApplicationTypeCategoryCollection
	{
		/// <summary>The key of the parent category whose children are loaded.</summary>
		public int ParentCategory { get; set; }

		/// <summary>Loads the categories under <see cref="ParentCategory"/>.</summary>
		public override Result Load()
		{
			// Parent 0 is not "all" here: the filter still reads "ParentCategory = 0", so only
			// categories with parent key 0 load.
			return Load("ParentCategory = " + ParentCategory, null);
		}
	}
}
