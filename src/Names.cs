/*
 * Holds the pool of Vietnamese display names for generated players, which callers index in blocks
 * of nine per level.
 */
using UnityEngine;

public class Names {
	/// <summary>
	/// Names can repeat, so two different indices do not always give two different names.
	/// </summary>
	public static string[] TiengViet = new string[] {
		"Toàn", "Khoa", "Mai", "Thảo", "Ngọc", "Công", "Khánh", "Nguyên", "Huyền", "Bình", "Hạnh",
		"Lâm", "Đen", "Trâm", "Hà", "Dũng", "Hằng", "Chiến", "Hiền", "Trinh", "Ngân", "Nga", "Oanh",
		"Bảo", "Quân", "Duyên", "Minh", "Đồng", "Giang", "Hương", "Nguyệt", "Sỹ", "Hoàng", "Ðức",
		"Lan", "Khuê", "Trung", "Hường", "Kiệt", "Huy", "Hoa", "Toản", "Hưng", "Châu", "Liên",
		"Long", "Thủy", "My", "Nhi", "Vy", "Hiếu", "Tiến", "Dung", "Cường", "Lý Sỉn", "Dương", "Nhã",
		"Phú", "Quân", "Quốc", "Tuấn", "Đức", "Sơn", "Hòa", "Thanh", "Vinh", "Tài", "Ông Bụt",
		"Hùng", "Tuyết", "Quang", "Trí", "Vũ", "Nam", "Thắng", "Tùng", "Nhân", "Quyên", "Bờm", "Việt",
		"Billy Kidz"
	};
}
