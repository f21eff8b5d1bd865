/*
 * Classifies a played set of card codes, where code / 4 is the rank. It returns a CardType
 * constant for a single, pair, triple or four of a kind, length + 2 for a straight, length / 2 +
 * 12 for consecutive pairs, or 0 otherwise.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TienLen;
using TienLen.NgonNgu;

public class Check
{
    public int checkValid(System.Collections.ArrayList cards, int length) {
        int[] values = new int[13];

        if (length == 1) {
			return CardType.LA;
		}

		for (int i = 0; i < length; i++) {
			values[i] = (int) cards[i];
		}
		if (length == 2) {
			if (values[0]/4 == values[1]/4) {
				return CardType.DOI;
			} else {
				return 0;
			}
		}

		if (length == 3) {
			if (values[0]/4 == values[1]/4 && values[1]/4 == values[2]/4) {
				return CardType.SAM;
			}
		}

		if (length == 4) {
			if (values[0]/4 == values[1]/4 && values[1]/4 == values[2]/4 && values[2]/4 == values[3]/4) {
				return CardType.TU_QUY;
			}
		}

		// Runs after the same-rank checks, so a triple or four of a kind of rank 12 passes, but a
		// straight or pair run holding a code above 47 returns 0.
		for (int i = 0; i < length; i++) {
			// neu co quan 2
			if (values[i] > 47) {
				return 0;
			}
		}

		//check sanh
		bool isSanh = true;
		// Ranks must rise by exactly 1 in the given order, so cards must arrive sorted; ranks 4,
		// 5, 6 give 3 + 2 = 5.
		for (int i = 1; i < length; i++) {
			if ((values[i]/4 - values[i-1]/4) != 1) {
				isSanh = false;
				break;
			}
		}
		if (isSanh) {
			return length + 2;
		}

		//check doi thong
		if (length >= 6 && length % 2 == 0) {
			bool isDoiThong = true;
			if (values[0] /4 != values [1] /4) {
				isDoiThong = false;
			} else {
				for (int i = 2; i < length; i ++) {
					if (i % 2 == 0) {
						if (values [i] /4 != values [i + 1] / 4 || values [i] / 4 - values [i - 1] / 4 != 1) {
							isDoiThong = false;
							break;
						}
					}
				}
			}
			if (isDoiThong) {
				return length / 2 + 12;
			}
		}

		return 0;
	}
}
