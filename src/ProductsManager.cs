using System.Collections.Generic;
using UnityEngine;

public class ProductsManager {
	private static ProductsManager m_instance;

	public static ProductsManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new ProductsManager();
			}
			return m_instance;
		}
	}

	public List<CoinProduct> Products { get { return new List<CoinProduct>(); } }
	public bool ShouldShowRemoveAds { get { return false; } }
	public void LoadProducts() {}
}
