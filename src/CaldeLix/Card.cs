/*
 * Turns a card number into a rank-and-suit label: the remainder by 4 selects the suit, and the
 * quotient plus one selects the rank.
 */
using UnityEngine;

namespace CaldeLix
{
    public class Card
    {
        public Card() { }

        public static string GetName(int MaxCard)
        {
            string s = string.Empty;
            string cat = string.Empty;
            // A negative number gives a negative remainder, matches no case, and leaves cat empty.
            int chat = MaxCard % 4;
            switch (chat)
            {
                case 0:
                    {
                        cat = "bich";
                    }
                    break;

                case 1:
                    cat = "chuong";
                    break;

                case 2:
                    cat = "ro";
                    break;

                case 3:
                    cat = "co";
                    break;

                case 4:
                    cat = "bich";
                    break;
            }
            // Ranks 1 and 11 to 13 become letters and the rest stay numeric: 45 gives suit 1 and
            // rank 12, so "Q chuong"; 39 gives suit 3 and rank 10, so "10 co".
            int last = MaxCard / 4 + 1;
            switch (last)
            {
                case 11:
                    s = 'J' + " " + cat;
                    break;

                case 12:
                    s = 'Q' + " " + cat;
                    break;

                case 13:
                    s = 'K' + " " + cat;
                    break;

                case 1:
                    s = 'A' + " " + cat;
                    break;

                default:
                    s = last + " " + cat;
                    break;
            }
            return s;
        }
    }
}
