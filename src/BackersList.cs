/*
 * Fills six SpriteText columns once in Start with fixed newline-separated backer lists, one name
 * per display line. Nothing else changes them afterwards, so the credits stay static for the life
 * of the component.
 */
using UnityEngine;


public class BackersList : MonoBehaviour 
{
    /// <summary>
    /// Each column field must be assigned in the inspector. If one is missing, Start throws at that
    /// assignment, and the columns after it are left unfilled.
    /// </summary>
    public SpriteText BackersTextOne;
    public SpriteText BackersTextTwo;
    public SpriteText BackersTextThree;
    public SpriteText BackersTextFour;
    public SpriteText BackersTextFive;
    public SpriteText BackersTextSix;

	#region monobehaviour overrides 
	/// <summary>
	/// Runs only once when the object first becomes active, so later changes to these fields are
	/// not reapplied.
	/// </summary>
	void Start () 
	{
        // Columns hold 25, 24, 26, 25, 27 and 20 names, numbered 001 to 147 in order across the
        // columns.
        BackersTextOne.Text = "Backer 001\nBacker 002\nBacker 003\nBacker 004\nBacker 005\nBacker 006\nBacker 007\nBacker 008\nBacker 009\nBacker 010\nBacker 011\nBacker 012\nBacker 013\nBacker 014\nBacker 015\nBacker 016\nBacker 017\nBacker 018\nBacker 019\nBacker 020\nBacker 021\nBacker 022\nBacker 023\nBacker 024\nBacker 025";
        // The list is split by hand across the columns, so adding a name means moving the entries
        // after it to keep the numbering in order.
        BackersTextTwo.Text = "Backer 026\nBacker 027\nBacker 028\nBacker 029\nBacker 030\nBacker 031\nBacker 032\nBacker 033\nBacker 034\nBacker 035\nBacker 036\nBacker 037\nBacker 038\nBacker 039\nBacker 040\nBacker 041\nBacker 042\nBacker 043\nBacker 044\nBacker 045\nBacker 046\nBacker 047\nBacker 048\nBacker 049";
        BackersTextThree.Text = "Backer 050\nBacker 051\nBacker 052\nBacker 053\nBacker 054\nBacker 055\nBacker 056\nBacker 057\nBacker 058\nBacker 059\nBacker 060\nBacker 061\nBacker 062\nBacker 063\nBacker 064\nBacker 065\nBacker 066\nBacker 067\nBacker 068\nBacker 069\nBacker 070\nBacker 071\nBacker 072\nBacker 073\nBacker 074\nBacker 075";
        BackersTextFour.Text = "Backer 076\nBacker 077\nBacker 078\nBacker 079\nBacker 080\nBacker 081\nBacker 082\nBacker 083\nBacker 084\nBacker 085\nBacker 086\nBacker 087\nBacker 088\nBacker 089\nBacker 090\nBacker 091\nBacker 092\nBacker 093\nBacker 094\nBacker 095\nBacker 096\nBacker 097\nBacker 098\nBacker 099\nBacker 100";
        BackersTextFive.Text = "Backer 101\nBacker 102\nBacker 103\nBacker 104\nBacker 105\nBacker 106\nBacker 107\nBacker 108\nBacker 109\nBacker 110\nBacker 111\nBacker 112\nBacker 113\nBacker 114\nBacker 115\nBacker 116\nBacker 117\nBacker 118\nBacker 119\nBacker 120\nBacker 121\nBacker 122\nBacker 123\nBacker 124\nBacker 125\nBacker 126\nBacker 127";
        BackersTextSix.Text = "Backer 128\nBacker 129\nBacker 130\nBacker 131\nBacker 132\nBacker 133\nBacker 134\nBacker 135\nBacker 136\nBacker 137\nBacker 138\nBacker 139\nBacker 140\nBacker 141\nBacker 142\nBacker 143\nBacker 144\nBacker 145\nBacker 146\nBacker 147";

	}
	#endregion
}
