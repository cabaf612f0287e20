/*
 * Result type of Store.getPayStatus: two arrays of transaction entries, each entry holding an
 * object ID and an optional item category.
 */
using System;
using Newtonsoft.Json;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client.model.account
{
	public class IncompleteTransactions
	{
		public IncompleteTransactions() { }

		public Object[] purchaseTransaction { get; set; }

		public Object[] packagePurchaseTransaction { get; set; }

		/// <summary>
		/// This nested class is named Object, so inside IncompleteTransactions the name Object
		/// refers to it rather than System.Object.
		/// </summary>
		public class Object {
			public Object() { }

			public long objectID { get; set; }

			public ItemCategory? itemCategory { get; set; }
		}
	}
}
