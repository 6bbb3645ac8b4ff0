// The stock of each park piece (JibStockInfo), the bought stock kept with ZDatabase, and the park JSON.
using System.Collections.Generic;
using System.IO;

public class JibDB {
	const string KeyStock = "dbJibStock";
	public const int Unlimited = 999;

	// Rows: prefab id, coin cost, stock (999 = unlimited), size in m. Ids under 500 are objects, 500 and up sections.
	static readonly JibStockInfo[] table = {
		J(0, 0, 999, 2), J(1, 0, 999, 4), J(2, 0, 999, 6), J(3, 0, 999, 8), J(4, 0, 999, 10), J(5, 0, 999, 2),
		J(6, 0, 999, 4), J(7, 0, 999, 6), J(8, 0, 999, 8), J(9, 0, 999, 10), J(10, 0, 999, 2), J(11, 0, 999, 4),
		J(12, 0, 999, 6), J(13, 0, 999, 8), J(14, 300, 1, 10), J(15, 100, 1, 2), J(16, 150, 1, 4), J(17, 0, 999, 6),
		J(18, 0, 999, 8), J(19, 300, 1, 10), J(20, 0, 999, 2), J(21, 0, 999, 4), J(22, 200, 1, 6), J(23, 250, 1, 8),
		J(24, 300, 1, 10), J(25, 0, 999, 2), J(26, 0, 999, 4), J(27, 0, 999, 6), J(28, 0, 999, 8), J(29, 300, 1, 10),
		J(30, 0, 999, 2), J(31, 0, 999, 4), J(32, 0, 999, 6), J(33, 0, 999, 8), J(34, 300, 1, 10), J(35, 100, 1, 2),
		J(36, 0, 999, 4), J(37, 200, 1, 6), J(38, 250, 1, 8), J(39, 300, 1, 10), J(40, 0, 999, 2), J(41, 150, 1, 4),
		J(42, 200, 1, 6), J(43, 250, 1, 8), J(44, 300, 1, 10), J(45, 100, 1, 2), J(46, 150, 1, 4), J(47, 200, 1, 6),
		J(48, 250, 1, 8), J(49, 300, 1, 10), J(50, 100, 1, 2), J(51, 150, 1, 4), J(52, 200, 1, 6), J(53, 250, 1, 8),
		J(54, 300, 1, 10), J(55, 100, 1, 2), J(56, 150, 1, 4), J(57, 200, 1, 6), J(58, 250, 1, 8), J(59, 500, 2, 10),
		J(60, 500, 1, 2), J(61, 500, 1, 4), J(62, 500, 1, 6), J(63, 250, 1, 8), J(64, 300, 1, 10), J(65, 100, 1, 2),
		J(66, 150, 1, 4), J(67, 200, 1, 6), J(68, 250, 1, 8), J(69, 300, 1, 10), J(500, 0, 999, 12), J(501, 300, 1, 14),
		J(502, 300, 1, 16), J(503, 0, 999, 18), J(504, 0, 999, 20), J(505, 0, 999, 12), J(506, 0, 999, 14), J(507, 0, 999, 16),
		J(508, 0, 999, 18), J(509, 0, 999, 20), J(510, 0, 999, 12), J(511, 0, 999, 14),
	};

	Dictionary<int, JibStockInfo> stocks = new Dictionary<int, JibStockInfo>();
	// The player's park as JSON (written by JibList.FileJson and ParkEditor.Init).
	public string JsonParkMy = string.Empty;

	static JibStockInfo J(int id, int cost, int stock, float size) {
		return new JibStockInfo(id, cost, stock, size);
	}

	public JibDB() {
		foreach(JibStockInfo row in table) {
			int stock = row.Stock == Unlimited ? Unlimited : ZDatabase.ReadEncInt(KeyStock + row.IdPrefab, row.Stock);
			stocks[row.IdPrefab] = new JibStockInfo(row.IdPrefab, row.Cost, stock, row.Size);
		}
	}

	public JibStockInfo GetStockInfo(int idPrefab) {
		return stocks[idPrefab];
	}

	// One placed.
	public void DecrementUnlockJib(int idPrefab) {
		JibStockInfo info = GetStockInfo(idPrefab);
		if(info.Stock != Unlimited && info.Remain > 0) {
			info.Remain--;
		}
	}

	// One removed.
	public void IncrementUnlockJib(int idPrefab) {
		JibStockInfo info = GetStockInfo(idPrefab);
		if(info.Stock != Unlimited && info.Remain < info.Stock) {
			info.Remain++;
		}
	}

	// Nothing placed: every piece back to its full stock.
	public void ResetDeployNum() {
		foreach(JibStockInfo info in stocks.Values) {
			info.Remain = info.Stock;
		}
	}

	// One more of the piece bought (the coins are paid by DB.UnlockJibSave).
	public void BuyJib(int idPrefab) {
		JibStockInfo info = GetStockInfo(idPrefab);
		if(info.Stock == Unlimited) {
			return;
		}
		info.Stock++;
		info.Remain++;
		ZDatabase.WriteEnc(KeyStock + idPrefab, info.Stock);
	}

	// Park 0 is the player's park; the other parks came from the game's server, which this build does not reach.
	public string GetJsonPark(int parkId) {
		const string emptyPark = "{\"idmg\":2,\"parkInfo\":[]}";	//no park saved: bare ground
		if(parkId != 0) {
			return emptyPark;
		}
		if(string.IsNullOrEmpty(JsonParkMy) && File.Exists(DB.instance.GetParkJsonPath())) {
			JsonParkMy = File.ReadAllText(DB.instance.GetParkJsonPath());
		}
		return string.IsNullOrEmpty(JsonParkMy) ? emptyPark : JsonParkMy;
	}
}
