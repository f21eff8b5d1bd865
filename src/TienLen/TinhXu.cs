/*
 * Computes each seat's coin change at the end of a round from two inputs: a rank per player index
 * and the cards each player still holds. TinhXuFinish settles a normal finish and TinhXuAnTrang
 * settles a round where someone took the whole table. Both build on TinhXuBiMat, which prices a
 * player's base result by mode and rank. In some cases it adds the TinhXuHeoThoi penalty for
 * strong-card groups that QuetBai.QuetBaiThoi finds in the hand. Losses are negative and are
 * credited to a chosen winner. Who paid and who collected a penalty is kept in two static fields
 * that every construction resets to -1 and later calls overwrite.
 */
using System.Collections.Generic;

namespace TienLen
{
	/// <summary>
	/// Holds one round's settings, rankings and hands; all scoring reads these and writes only the
	/// shared penalty records.
	/// </summary>
	public class TinhXu
	{
		/// <summary>
		/// Both dictionaries are keyed by player index from 0 to SoNguoiChoi - 1, and every index
		/// in that range must be present in each, or the dictionary lookups in the scoring methods
		/// throw. The rank values read elsewhere are 0, 1 to 6, or 51 and above.
		/// </summary>
		public TinhXu(ThongSoVanBai tsvb, List<ThongTinNguoiChoi> ttnc, Dictionary<int, int> dsxh,
			Dictionary<int, List<int>> dsbht)
		{
			_thongSoVanBai = tsvb;
			_thongTinNguoiChoi = ttnc;
			_danhSachXepHang = dsxh;
			_danhSachBaiHienTai = dsbht;
			// The penalty records are static, so this clears whatever any earlier instance wrote;
			// -1 means no one.
			_nguoiChoiBiThoi = -1;
			_nguoiChoiAnThoi = -1;
		}
        #region PROPERTIES

        #region Phuong thuc thuc hien tinh xu, neu ai lam thui thi ghi lai suc vat cua nguoi do
        /// <summary>
        /// Settles a round where one or more players took the whole table (rank 51 or above). Each
        /// rank-6 player loses its TinhXuBiMat amount, which always includes the held-card penalty
        /// because 6 exceeds any usable player count. The summed losses are split evenly among the
        /// takers. Example: bet 10, traditional mode, one rank-6 player with nothing penalised, two
        /// takers: the pot is 20 and each taker gets 10. Every other rank stays at 0.
        /// </summary>
        public List<long> TinhXuAnTrang()
	   {
           // Four slots, so SoNguoiChoi must be at most 4 or the indexing below runs past the end.
           long[] soTienPlayer = new long[4];
           long soTienAnTrang = 0;
           int soNguoiAnTrang = 0;
           for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
           {
               //suc vat
               if (_danhSachXepHang[i] == 6)
               {
                   var extraCash = TinhXuBiMat(i);
                   soTienPlayer[i] += extraCash;
                   soTienAnTrang += -extraCash;
               }
               else if (_danhSachXepHang[i] >= 51)
               {
                   soNguoiAnTrang += 1;
               }
           }
           for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
           {
               if (_danhSachXepHang[i] >= 51)
               {
                   // Assigns rather than adds, and uses integer division, so any remainder is
                   // dropped. soNguoiAnTrang is nonzero here because it was counted under the same
                   // rank test.
                   soTienPlayer[i] = soTienAnTrang / soNguoiAnTrang; //chia deu cho nhung nguoi an trang
               }
           }
           return new List<long>(soTienPlayer);
	   }
       /// <summary>
       /// Settles a normal finish: each loser's TinhXuBiMat amount is credited to the rank-1
       /// player, so a rank-1 player must exist, or td[1] stays -1 and indexing fails. In
       /// traditional mode with three or four players, the last-placed player's held-card penalty
       /// goes to the player ranked just above, and both sides are recorded.
       /// </summary>
       public List<long> TinhXuFinish()
       {
           long[] soTienPlayer = new long[4];
           long soTienBiMat = 0;
           //xac dinh nguoi theo thu hang
           int[] td = new int[]{-1,-1,-1,-1,-1,-1,-1 };
           for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
           {
               td[_danhSachXepHang[i]] = i;
               soTienPlayer[i] = 0;
           }
           //check player bi thoi
           if (_thongSoVanBai.KieuChoi == KieuChoi.TruyenThong && _thongSoVanBai.SoNguoiChoi > 2)
           {
               for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
               {
                   //check bi mat
                   soTienBiMat = TinhXuBiMat(i);
                   var soBaiPlayer = new List<int>(_danhSachBaiHienTai[i]);
                   switch (_danhSachXepHang[i])
                   {
                       case 1:
                           continue;
                       case 2:
                       switch (_thongSoVanBai.SoNguoiChoi)
                       {
                           case 2:
                               soTienPlayer[i] += soTienBiMat;
                               soTienPlayer[td[1]] += -soTienBiMat;
                               //check heo trong bai
                               var xuthoi = TinhXuHeoThoi(QuetBai.QuetBaiThoi(soBaiPlayer), i);
                               if (xuthoi != 0)
                               {
                                   _nguoiChoiAnThoi = td[1];
                                   _nguoiChoiBiThoi = i;
                               }
                               soTienPlayer[td[1]] += - xuthoi;
                               soTienPlayer[i] += xuthoi;
                               break;
                           // Second of three pays its base loss of one bet to first place.
                           case 3:
                               soTienPlayer[i] += soTienBiMat;
                               soTienPlayer[td[1]] += -soTienBiMat;
                               break;
                           // With four players, second place neither pays nor collects here,
                           // although TinhXuBiMat prices that rank at plus one bet.
                           case 4:
                               break;
                       }
                           continue;
                       case 3:
                       switch (_thongSoVanBai.SoNguoiChoi)
                       {
                           case 2:
                               continue;
                           // Last of three pays 2 bets to first, then any held-card penalty to
                           // second; TinhXuBiMat adds no penalty itself, since rank 3 does not
                           // exceed 3. Example: bet 10 and one plain penalised group worth -20:
                           // first +20, second +20, last -40.
                           case 3:
                               soTienPlayer[i] += soTienBiMat;
                               soTienPlayer[td[1]] += -soTienBiMat;
                               var xuthoi = TinhXuHeoThoi(QuetBai.QuetBaiThoi(soBaiPlayer), i);
                               if (xuthoi != 0)
                               {
                                   _nguoiChoiAnThoi = td[2];
                                   _nguoiChoiBiThoi = i;
                               }
                               soTienPlayer[td[2]] += - xuthoi;
                               soTienPlayer[i] += xuthoi;
                               break;
                           // Third of four pays its one-bet loss to second place, not to first.
                           case 4:
                               soTienPlayer[i] += soTienBiMat;
                               soTienPlayer[td[2]] += - soTienBiMat;
                               break;
                       }
                           continue;
                       // Last of four pays 2 bets to first, then any held-card penalty to third
                       // place when a third-ranked player exists.
                       case 4:
                           soTienPlayer[i] += soTienBiMat;
                           soTienPlayer[td[1]] += -soTienBiMat;
                           if (td[3] == -1) continue;
                           var xuthoi1 = TinhXuHeoThoi(QuetBai.QuetBaiThoi(soBaiPlayer), i);
                           if (xuthoi1 != 0)
                           {
                               _nguoiChoiAnThoi = td[3];
                               _nguoiChoiBiThoi = i;
                           }
                           soTienPlayer[td[3]] += - xuthoi1;
                           soTienPlayer[i] += xuthoi1;
                           continue;
                       // Ranks 0, 5 and 6 pay first place. For 5 and 6, TinhXuBiMat has already
                       // folded in the held-card penalty and set the payer record, but this path
                       // records no collector.
                       default:
                           soTienPlayer[i] += soTienBiMat;
                           soTienPlayer[td[1]] += - soTienBiMat;
                           continue;
                   }
               }
           }
           else
           {
               // Covers every mode other than traditional, plus traditional with two players. Each
               // loser pays its whole TinhXuBiMat amount to first place, including the penalty
               // wherever TinhXuBiMat adds one.
               for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
               {
                   if (_danhSachXepHang[i] == 1) continue; //check bi mat

                   soTienBiMat = TinhXuBiMat(i);
                   soTienPlayer[i] += soTienBiMat;
                   soTienPlayer[td[1]] += -soTienBiMat;
                   // TinhXuBiMat sets this record when it finds a penalty, so first place becomes
                   // the collector once any payer is known.
                   if (_nguoiChoiBiThoi != -1)
                   {
                       _nguoiChoiAnThoi = td[1];
                   }
               }
           }
           return new List<long>(soTienPlayer);
       }

       /// <summary>
       /// Returns one player's base result for the round, negative for a loss, chosen by mode and
       /// rank, plus the held-card penalty in some cases. Ranks 0 and 1 return 0 at once, so the
       /// rank-1 cases in the tables below are not reached.
       /// </summary>
       public long TinhXuBiMat(int indexP)
        {
           var hangCua1Player = _danhSachXepHang[indexP]; //ranking
           
           //neu la nhat nhat thi khong tinh xu
            if (hangCua1Player == 1 || hangCua1Player == 0) return 0;

            //tong xu cua thang thua
            var soTienMatDuocLaidua = -_thongSoVanBai.SoTienCuoc;

            //check sup heo
            if (hangCua1Player == 6)
            {
                // Rank 6 costs 2 bets, or 13 in DemLa.
                switch (_thongSoVanBai.KieuChoi)
                {
                    case KieuChoi.TruyenThong:
                        soTienMatDuocLaidua = -_thongSoVanBai.SoTienCuoc * 2;
                        break;
                    case KieuChoi.DemLa:
                        soTienMatDuocLaidua = -_thongSoVanBai.SoTienCuoc * 13L; 
                        break;
                    case KieuChoi.NhatAnTat:
                        soTienMatDuocLaidua = -_thongSoVanBai.SoTienCuoc * 2;
                        break;
                }
            }
            else if (hangCua1Player == 5)
            {
                // Rank 5 costs 3 bets, or 26 in DemLa.
                switch (_thongSoVanBai.KieuChoi)
                {
                    case KieuChoi.TruyenThong:
                        soTienMatDuocLaidua = -_thongSoVanBai.SoTienCuoc * 3;
                        break;
                    case KieuChoi.DemLa:
                        soTienMatDuocLaidua = -_thongSoVanBai.SoTienCuoc * 13L * 2; 
                        break;
                    case KieuChoi.NhatAnTat:
                        soTienMatDuocLaidua = -_thongSoVanBai.SoTienCuoc * 3;
                        break;
                }
            }
            else
            {
                switch (_thongSoVanBai.KieuChoi)
                {
                    case KieuChoi.TruyenThong:
                        // Traditional mode with four players gives +1, -1 and -2 bets for ranks 2
                        // to 4. With three players it gives -1 and -2 for ranks 2 and 3, and with
                        // two players -2 for rank 2.
                        switch (_thongSoVanBai.SoNguoiChoi)
                        {
                            case 2:
                                switch (hangCua1Player)
                                {
                                    case 1:
                                        soTienMatDuocLaidua = _thongSoVanBai.SoTienCuoc * 2;
                                        break;
                                    case 2:
                                        soTienMatDuocLaidua = -_thongSoVanBai.SoTienCuoc * 2;
                                        break;
                                }
                                break;
                            case 3:
                                switch (hangCua1Player)
                                {
                                    case 1:
                                        soTienMatDuocLaidua = _thongSoVanBai.SoTienCuoc * 3;
                                        break;
                                    case 2:
                                        soTienMatDuocLaidua = -_thongSoVanBai.SoTienCuoc;
                                        break;
                                    case 3:
                                        soTienMatDuocLaidua = -_thongSoVanBai.SoTienCuoc * 2;
                                        break;
                                }
                                break;
                            case 4:
                                switch (hangCua1Player)
                                {
                                    case 1:
                                        soTienMatDuocLaidua = _thongSoVanBai.SoTienCuoc * 2;
                                        break;
                                    case 2:
                                        soTienMatDuocLaidua = _thongSoVanBai.SoTienCuoc;
                                        break;
                                    case 3:
                                        soTienMatDuocLaidua = -_thongSoVanBai.SoTienCuoc;
                                        break;
                                    case 4:
                                        soTienMatDuocLaidua = -_thongSoVanBai.SoTienCuoc * 2;
                                        break;
                                }
                                break;
                        }
                        break;
                    case KieuChoi.DemLa:
                        // DemLa charges one bet per card still in hand; bet 10 with 5 cards left
                        // gives -50.
                        switch (hangCua1Player)
                        {
                            case 1:
                                soTienMatDuocLaidua = _thongSoVanBai.SoTienCuoc * 13L *
                                                      _thongSoVanBai.SoNguoiChoi;
                                break;
                            case 2:
                                soTienMatDuocLaidua = -_thongSoVanBai.SoTienCuoc * _danhSachBaiHienTai[indexP].Count;
                                break;
                            case 3:
                                soTienMatDuocLaidua = -_thongSoVanBai.SoTienCuoc * _danhSachBaiHienTai[indexP].Count;
                                break;
                            case 4:
                                soTienMatDuocLaidua = -_thongSoVanBai.SoTienCuoc * _danhSachBaiHienTai[indexP].Count;
                                break;
                        }
                        break;
                    case KieuChoi.NhatAnTat:
                        // NhatAnTat splits 3 bets among the SoNguoiChoi - 1 losers. The minus
                        // applies before the integer division, which truncates toward zero, so bet
                        // 5 with three players gives -15 / 2 = -7.
                        switch (hangCua1Player)
                        {
                            case 1:
                                soTienMatDuocLaidua = _thongSoVanBai.SoTienCuoc * 3;
                                break;
                            case 2:
                                soTienMatDuocLaidua = -_thongSoVanBai.SoTienCuoc * 3 / (_thongSoVanBai.SoNguoiChoi - 1);
                                break;
                            case 3:
                                soTienMatDuocLaidua = -_thongSoVanBai.SoTienCuoc * 3 / (_thongSoVanBai.SoNguoiChoi - 1);
                                break;
                            case 4:
                                soTienMatDuocLaidua = -_thongSoVanBai.SoTienCuoc * 3 / (_thongSoVanBai.SoNguoiChoi - 1);
                                break;
                        }
                        break;
                }
            }

            // Adds the held-card penalty in every non-traditional mode. In traditional mode it is
            // added only for ranks above the player count, such as 5 and 6, since TinhXuFinish
            // applies the traditional last-place penalties itself. Example: DemLa, bet 10, 3 cards
            // left, a -40 penalty: returns -70.
            if (_thongSoVanBai.KieuChoi != KieuChoi.TruyenThong || hangCua1Player > _thongSoVanBai.SoNguoiChoi)
            {
                var listCard = new List<int>(_danhSachBaiHienTai[indexP]);
                var extraPrice = TinhXuHeoThoi(QuetBai.QuetBaiThoi(listCard), indexP);

                soTienMatDuocLaidua += extraPrice;

                // Records only the payer; the collector is set in TinhXuFinish, if at all.
                if (extraPrice != 0)
                {
                    _nguoiChoiBiThoi = indexP;
                }
            }
            
            return soTienMatDuocLaidua;
        }

        /// <summary>
        /// phương thức tính tiền bị trừ của mỗi player khi bị thối
        /// </summary>
        public long TinhXuHeoThoi(List<HitCard> listPigCard, int indexP)
        {
            // Starts at 0 and subtracts each group's cost. The loop stops at the first null entry,
            // so any groups after it are ignored.
            long soTienKhiThoi = 0;
            for (int k = 0; k < listPigCard.Count; k++)
            {
                HitCard hitCard = listPigCard[k];
                if (hitCard == null) break;
                if (_thongSoVanBai.KieuChoi == KieuChoi.DemLa)
                {
                    // In DemLa, a group whose highest card exceeds 47 costs (card - 47) × 2 bets
                    // for each of its cards. With bet 10 and cards 48 and 51, that is 20 + 80 =
                    // 100. The product is computed in float and truncated to long.
                    if (hitCard.MaxCard > 47)
                    {
                        for (int i = 0; i < hitCard.ListCard.Count; i++)
                        {
                            soTienKhiThoi -= (long) ((hitCard.ListCard[i] - 47) * 2f *
                                                     _thongSoVanBai.SoTienCuoc);
                        }
                    }
                    else if (hitCard.Type == CardType.TU_QUY)
                    {
                        // A type-4 group costs a flat 14 bets and types above 14 cost 2 bets per
                        // card; any other group costs nothing in DemLa.
                        soTienKhiThoi -= 14 * _thongSoVanBai.SoTienCuoc;
                    }
                    else if (hitCard.Type > 14)
                    {
                        soTienKhiThoi -= (long) (hitCard.ListCard.Count * _thongSoVanBai.SoTienCuoc * 2f);
                    }
                }
                else
                {if (hitCard.MaxCard > 47)
                    {
                        // Outside DemLa, a group topping 47 costs one bet per card below 50 and
                        // two per card from 50 up; bet 10 with 48 and 50 costs 30. Any other group
                        // costs a flat 2 bets.
                        for (int i = 0; i < hitCard.ListCard.Count; i++)
                        {
                            if (hitCard.ListCard[i] < 50)
                            {
                                soTienKhiThoi -= _thongSoVanBai.SoTienCuoc;
                            }
                            else
                            {
                                soTienKhiThoi -= 2 * _thongSoVanBai.SoTienCuoc;
                            }
                        }
                    }
                    else
                    {
                        soTienKhiThoi -= 2 * _thongSoVanBai.SoTienCuoc;
                    }
                }
            }
            return soTienKhiThoi;
        }

        #endregion

      
		/// <summary>
		/// Index of the last player found holding a penalised group, or -1. It is static, so every
		/// instance shares it and each construction resets it.
		/// </summary>
		public static int NguoiChoiBiThoi
		{
			get { return _nguoiChoiBiThoi; }
		}
		/// <summary>
		/// Index of the player credited with the last recorded penalty, or -1; only TinhXuFinish
		/// sets it.
		/// </summary>
		public static int NguoiChoiAnThoi
		{
			get { return _nguoiChoiAnThoi; }
		}

		private readonly ThongSoVanBai _thongSoVanBai;
		/// <summary>
		/// The constructor overwrites these initial collections with its arguments.
		/// </summary>
		private readonly List<ThongTinNguoiChoi> _thongTinNguoiChoi = new List<ThongTinNguoiChoi>(); //so xu cua nguoi choi
		private readonly Dictionary<int, int> _danhSachXepHang = new Dictionary<int, int>(); //danh sach xep hang
		private readonly Dictionary<int, List<int>> _danhSachBaiHienTai = new Dictionary<int, List<int>>();  //danh sach bai
		private static int _nguoiChoiBiThoi = -1;
		private static int _nguoiChoiAnThoi = -1;
        #endregion
    }
}
