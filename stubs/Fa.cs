// Stand-in for the Farsi text converter the game's scripts call but do not hold: shapes Persian/Arabic
// letters into Arabic Presentation Forms, then reverses the string for a left-to-right text box.
using System;

public static class Fa {
	// Dual-joining letters first, then right-joining ones; Iso holds each letter's isolated form
	// (final = iso+1; for dual-joining letters initial = iso+2, medial = iso+3).
	const string Dual = "\u0626\u0628\u062A\u062B\u062C\u062D\u062E\u0633\u0634\u0635\u0636\u0637\u0638\u0639\u063A\u0641\u0642\u0643\u0644\u0645\u0646\u0647\u064A\u067E\u0686\u06A9\u06AF\u06CC";
	const string All = Dual + "\u0622\u0623\u0624\u0625\u0627\u0629\u062F\u0630\u0631\u0632\u0648\u0649\u0698";
	static readonly int[] Iso = {
		0xFE89, 0xFE8F, 0xFE95, 0xFE99, 0xFE9D, 0xFEA1, 0xFEA5, 0xFEB1, 0xFEB5, 0xFEB9, 0xFEBD, 0xFEC1, 0xFEC5, 0xFEC9,
		0xFECD, 0xFED1, 0xFED5, 0xFED9, 0xFEDD, 0xFEE1, 0xFEE5, 0xFEE9, 0xFEF1, 0xFB56, 0xFB7A, 0xFB8E, 0xFB92, 0xFBFC,
		0xFE81, 0xFE83, 0xFE85, 0xFE87, 0xFE8D, 0xFE93, 0xFEA9, 0xFEAB, 0xFEAD, 0xFEAF, 0xFEED, 0xFEEF, 0xFB8A
	};

	public static string faConvert(string text) {
		if (string.IsNullOrEmpty(text)) return text;
		char[] res = new char[text.Length];
		for (int k = 0; k < text.Length; k++) {
			char c = text[k];
			int i = All.IndexOf(c);
			res[k] = c;
			if (i < 0) continue;
			bool prev = k > 0 && Dual.IndexOf(text[k - 1]) >= 0;
			bool next = i < Dual.Length && k + 1 < text.Length && All.IndexOf(text[k + 1]) >= 0;
			if (prev && next) res[k] = (char)(Iso[i] + 3);
			else if (prev) res[k] = (char)(Iso[i] + 1);
			else if (next) res[k] = (char)(Iso[i] + 2);
		}
		Array.Reverse(res);
		return new string(res);
	}
}
