/*
 * Supplies opponent display names from a fixed list, either drawn randomly without repeats in a
 * session or as a set of list indexes saved to PlayerPrefs. shuffleOpponentIndexes picks and saves
 * the indexes, and getSelectedOpponentsIndexes reads them back, so the shuffle must have run with
 * at least as many opponents first. getRandomName depends on Start having created the used-name
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class OpponentsNameScript : MonoBehaviour
{
    public static List<string> opponentNames = new List<string>()
    {"Jhon", "Chris", "Napolen I", "Geraro", "chaplin", "Lamarr", "Napolen II", "Geraro M", "Bunk ",
        "Adolt", "Nabeek", "Sundar", "ka mon", "hitler", "rajak", "Kapoor", "Tina", "Ashlam", "Naymore",
        "Jack", "Yukawa", "Akmal", "Marymore", "Ming", "Stallin", "Dave", "Camerin", "Rocky", "Stiffer",
        "Bekam", "Cameron", "pengie", "Harry", "Chris", "Erac", "Paba", "Potter", "Lamarr", "Caton",
        "Picaso", "Roh mon", "Angela", "Al salmani", "Zehra", "Rahman", "Marken", "Salman", "Mirza",
        "Hikaru", "Al Jassmi", "Almeda Sr", "Deng", "Yuzuki", "Jasmin", "Almeda Jr", "Yifei", "Puttin",
        "Danny", "Renold", "Bratman", "Vlado", "Dan cage", "Ryat", "Bratty", "J Diana", "Alexa", "Tony",
        "Enrich", "Diaz", "Phoenix", "Parkour", "Igloses", "Einstein", "Albert", "Akbar", "Kumar", "Austin",
        "Steve", "Ismail", "Rajiv", "Hideki ", "Sultan", "Ayrto", "Yao Li", "Uttadam", "Al Nayan", "Antonio",
        "Mao yan", "Mary", "Elta", "Justy", "hammath", "Erika", "Jhonny", "trutendo", "Qing Go", "Adel",
        "Scott", "charen", "penolo", "styles", "Vega", "charlen", "penolope", "jun hyne", "Sebastain",
        "Hala ali", "Mo Salah", "Hasan Minhaj", "Veetene", "Shams ali", "Nisha", "Yusuke", "Lubna", "Ronado",
        "peng", "Kagawa", "Khalid", "souka", "Ming", "Alexander", "Jk rowl", "T Weekan", "Hugo", "Alex",
        "Roman", "shevska", "Jackson", "Christo", "Eendrick", "Margott ", "Fransisco", "Bey suza", "Fredrick",
        "shaly", "Azhar", "Shinji", "Ayesha", "Peta", "Jintao", "Dmitri", "Geldon", "Justin B", "Rosa",
        "Zayn myke", "N Sinatra", "Thomas", "Rafael", "Kim jong", "Muller", "Ali hast", "Rahul", "Fujitani",
        "Mansour", "Joes", "Bingning", "Peter", "Victoriya", "brittney", "Kyro wan", "Gordon", "Frank",
        "Paulin", "Lorres"
    };

    /// <summary>
    /// Static, so it is shared by all instances and reset whenever any instance starts.
    /// </summary>
    private static List<string> usedNames;

    // Start is called before the first frame update
    void Start()
    {
        usedNames = new List<string>();
    }

    public static string getRandomName()
    {
        string rName = opponentNames[Random.Range(0, opponentNames.Count)];

        // Retries recursively until it draws an unused name; because used names are compared by
        // value, a repeated list entry counts as used once either copy is drawn.
        if (usedNames.Contains(rName))
            return getRandomName();

        usedNames.Add(rName);

        return rName;
    }

    public static void shuffleOpponentIndexes(int oppLength)
    {
        int[] randArr = new int[oppLength];

        bool iterateFlag = false;
        string finalString = "";

        for (int i = 0; i < oppLength; i++)
        {
            iterateFlag = false;

            randArr[i] = Random.Range(0, opponentNames.Count);

            for (int j = 0; j < i; j++)
            {
                // Rejects a draw equal to an earlier one, or whose remainder mod oppLength + 1
                // matches an earlier draw's, or whose remainder plus one equals SelectedFlag - 1;
                // e.g. with oppLength 3, draws 5, 12 and 30 have remainders 1, 0 and 2 and all
                // pass.
                if (randArr[i] == randArr[j] || randArr[i] % (oppLength + 1) + 1 == randArr[j] % (oppLength + 1) + 1 || ((randArr[i] % (oppLength + 1) + 1) == (PlayerPrefs.GetInt("SelectedFlag") - 1)))
                {
                    iterateFlag = true;
                    break;
                }
            }

            // The inner loop runs no times for the first draw, so the flag check is repeated here
            // for it.
            if (i == 0)
                if ((randArr[i] % (oppLength + 1) + 1) == (PlayerPrefs.GetInt("SelectedFlag") - 1))
                    iterateFlag = true;

            if (iterateFlag)
            {
                // Stepping i back redraws the same slot until it passes.
                i--;
                continue;
            }

            // Saved as "5;12;30;" in the example, with a trailing separator.
            finalString += randArr[i].ToString() + ";";
        }

        PlayerPrefs.SetString("SelectedOpponentNameIndexes", finalString);
    }

    public static List<int> getSelectedOpponentsIndexes(int oppLength)
    {
        string selectedOppNames = PlayerPrefs.GetString("SelectedOpponentNameIndexes");

        List<int> returnVal = new List<int>();

        List<string> savedIndexes = new List<string>(selectedOppNames.Split(';'));

        for (int i = 0; i < oppLength; i++)
        {
            // Only the first oppLength entries are parsed, so the empty entry after the trailing
            // separator is not read.
            returnVal.Add(int.Parse(savedIndexes[i]));
        }

        return returnVal;
    }
}
