/*
 * Holds one category record as four string properties: ID, name, parent ID and tree path.
 */
namespace WSBKernel
{
	public class CategoryX
	{
		public string CategoryID
		{
			get;
			set;
		}

		public string CategoryName
		{
			get;
			set;
		}

		public string ParentID
		{
			get;
			set;
		}

		public string CategoryTreePath
		{
			get;
			set;
		}
	}
}
