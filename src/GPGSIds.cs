/*
 * Holds Google Play Games identifiers as string constants so that code can refer to them by name.
 * Names starting with achievement_ are achievement IDs, and names starting with event_ are event
 * IDs.
 */
using UnityEngine;
using UnityEngine.UI;

public static class GPGSIds
{
    /// <summary>
    /// Because these are const, each value is copied into the calling code at compile time, so a
    /// changed ID takes effect only after the callers are rebuilt.
    /// </summary>
    public const string achievement_nhp_mn_cht_heo = "GPGS_ID_PLACEHOLDER_01";
    /// <summary>
    /// Event IDs are mixed in with achievement IDs. The name prefix tells them apart, and their
    /// order carries no meaning.
    /// </summary>
    public const string event_so_lan_hien_thi_video = "GPGS_ID_PLACEHOLDER_02";
    public const string achievement_thin_bin_vn_ha = "GPGS_ID_PLACEHOLDER_03";
    public const string achievement_c_c_cu_bi__v_chiu_thng_hu_chiu = "GPGS_ID_PLACEHOLDER_04";
    public const string achievement_thanh_nin_cn_mn = "GPGS_ID_PLACEHOLDER_05";
    public const string achievement_90_ngi_sao_may_mn = "GPGS_ID_PLACEHOLDER_06";
    public const string achievement_en_nh_qu = "GPGS_ID_PLACEHOLDER_07";
    public const string achievement_vua_heo_tc = "GPGS_ID_PLACEHOLDER_08";
    public const string event_so_lan_click_nap_card = "GPGS_ID_PLACEHOLDER_09";
    public const string achievement_trnh__cao = "GPGS_ID_PLACEHOLDER_10";
    public const string achievement_nui_heo_chuyn_nghip = "GPGS_ID_PLACEHOLDER_11";
    public const string achievement_c_c_cu_thng__en_hn_qu = "GPGS_ID_PLACEHOLDER_12";
    public const string achievement_c_c_cu_bi__s_nhp_giang_h = "GPGS_ID_PLACEHOLDER_13";
    public const string achievement_t_ph__la = "GPGS_ID_PLACEHOLDER_14";
    public const string achievement_vua_heo = "GPGS_ID_PLACEHOLDER_15";
    public const string achievement_c_c_cu_bi__vn_vt_vi_nht = "GPGS_ID_PLACEHOLDER_16";
    public const string event_thoi_gian_choi_cac_van_game = "GPGS_ID_PLACEHOLDER_17";
    public const string achievement_trm_trn_trm_thng = "GPGS_ID_PLACEHOLDER_18";
    public const string achievement_tin_nhiu_nh_rc = "GPGS_ID_PLACEHOLDER_19";
    public const string achievement_c_c_cu_bi__tranh_u_qun_hng = "GPGS_ID_PLACEHOLDER_20";
    public const string achievement_c_c_cu_bi__thin_h__nht = "GPGS_ID_PLACEHOLDER_21";
    public const string achievement_nh_kinh_doanh_ti_ba = "GPGS_ID_PLACEHOLDER_22";
    public const string achievement_210_ngi_sao_may_mn = "GPGS_ID_PLACEHOLDER_23";
    public const string achievement_c_c_cu_thng__ngu_ngi = "GPGS_ID_PLACEHOLDER_24";
    public const string achievement_siu_nhn_cht_heo = "GPGS_ID_PLACEHOLDER_25";
    public const string achievement_cao_th_sng_bc = "GPGS_ID_PLACEHOLDER_26";
    public const string event_so_lan_click_xem_video = "GPGS_ID_PLACEHOLDER_27";
    public const string achievement_nh_bi_v_am_m = "GPGS_ID_PLACEHOLDER_28";
    public const string achievement_bi_th_cao_tay = "GPGS_ID_PLACEHOLDER_29";
    public const string achievement_thnh_cht_heo = "GPGS_ID_PLACEHOLDER_30";
    public const string achievement_lm_giu_khng_kh = "GPGS_ID_PLACEHOLDER_31";
    public const string achievement_trm_t_qu = "GPGS_ID_PLACEHOLDER_32";
    public const string achievement_30_ngi_sao_may_mn = "GPGS_ID_PLACEHOLDER_33";
    public const string achievement_c_c_cu_thng__ht_thuc_cha = "GPGS_ID_PLACEHOLDER_34";
    public const string achievement_thch_thc_thn_thnh = "GPGS_ID_PLACEHOLDER_35";
    public const string achievement_khng_th_ngn_cn = "GPGS_ID_PLACEHOLDER_36";
    public const string achievement_777_ngi_sao_may_mn = "GPGS_ID_PLACEHOLDER_37";
    public const string achievement_c_c_cu_thng__s_xui = "GPGS_ID_PLACEHOLDER_38";
    /// <summary>
    /// The double underscore is part of the identifier, so callers must spell it exactly.
    /// </summary>
    public const string achievement__t = "GPGS_ID_PLACEHOLDER_39";
    public const string achievement_270_ngi_sao_may_mn = "GPGS_ID_PLACEHOLDER_40";
    public const string achievement_en_nh_ch_mc = "GPGS_ID_PLACEHOLDER_41";
    public const string achievement_150_ngi_sao_may_mn = "GPGS_ID_PLACEHOLDER_42";
    public const string achievement_c_c_cu_bi__tung_honh_thin_h = "GPGS_ID_PLACEHOLDER_43";
}
