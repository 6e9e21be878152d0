/*
 * Holds the current BillingStoreData and turns each entry's m_code into a product ID list; with no
 * data set, the list is empty.
 */
using System.Collections.Generic;

public class BillingStoreDataManager : ga.SingletonMono<BillingStoreDataManager> {
	public BillingStoreData m_data;

	public List<string> GetProductIdList() {
		List<string> productIds = new List<string>();
		if (m_data != null) {
			//ストアアイテム情報要求用のリストを作る
			foreach (var data in m_data.list) {
				productIds.Add(data.m_code);
			}
		}

		return productIds;
	}

	public void SetData(BillingStoreData i_data) {
		m_data = i_data;
	}
}
