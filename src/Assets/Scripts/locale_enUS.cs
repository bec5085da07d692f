/*
 * Fills the English string table that localeLoader swaps in when language 0 is active. Each string
 * lives at a fixed index that serves as its ID: setLocaleText reads by that index, and
 * getLocalizatedString pairs entries with the Russian table by position. The table is only built
 * in Start, so a reader that takes the array earlier does not see these strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class locale_enUS : MonoBehaviour {

    private const int MAX_QUOTES = 256;
    public string[] locale;

    /// <summary>
    /// The entries exist only after this runs, which is why localeLoader repeats its lookup after a
    /// delay.
    /// </summary>
    void Start() {

        // There are 256 slots, and only indices 0 to 144 are assigned below. A stringID from 145
        // to 255 therefore yields null text, and 256 or more throws IndexOutOfRangeException.
        locale = new string[MAX_QUOTES];

        // The Russian table must hold each translation at the same index, since translation in
        // either direction goes by array position.
        locale[0] = "On";
        locale[1] = "Off";
        locale[2] = "Options";
        locale[3] = "Sound";
        locale[4] = "Music";
        locale[5] = "Language";
        locale[6] = "Graphics";
        locale[7] = "Eng";
        locale[8] = "Rus";
        locale[9] = "High";
        locale[10] = "Low";
        locale[11] = "It's cool here";
        locale[12] = "Will you heal me?";
        locale[13] = "Take me to bed";
        locale[14] = "I'm not very good";
        locale[15] = "Let's play";
        locale[16] = "I want to go to the street";
        // Starts with a slash so it reads as a per-minute suffix after a number.
        locale[17] = "/min";
        // Indices 18 to 30 form the first tutorial sequence; 31 to 41 cover the operating room, 42
        // to 50 the hospital, 51 to 59 the street and 64 to 69 the sawmill.
        locale[18] = "Congratulations, you just created the first pony!";
        locale[19] = "These are your coins. They can buy food, furniture, edit rooms and change the appearance of ponies. Coins can be earned on the woodcutter and for the treatment of patients in the hospital.";
        locale[20] = "This is your inventory. It will store all items, food, medicine, toys. The items go to the game mode.";
        locale[21] = "This is a map. Through the map you can quickly jump between locations.";
        locale[22] = "This is the on / off button for editing. In it you can edit the furniture, change the appearance of the walls.";
        locale[23] = "These are portraits of ponies. When they are pressed, the pony characteristics indicators appear. Watch the indicators to see how the pony feels. If the indicator goes too far, the pony will cry.";
        locale[24] = "This is an indicator of health. It goes down if you do not feed the pony, do not give it to sleep, or accidentally hit your head. To raise it, feed the ponies or let them sleep. If it reaches zero, then the pony dies.";
        locale[25] = "This is an indicator of food. To feed the ponies, bring food to her mouth.";
        locale[26] = "This is an indicator of thirst. To give a drink to a pony, use a bottle.";
        locale[27] = "This is a toilet indicator. To raise it, put the pony on the toilet.";
        locale[28] = "This is a sleep indicator. Put the pony in the crib, and if she wants to sleep, she'll soon be asleep.";
        locale[29] = "This is an indicator of fun. You can enhance it with the help of toys and playing with a pony on the street. Feeding also can enhance it.";
        locale[30] = "You can re-view the training in the pause menu. Have a good game!";
        locale[31] = "This is the operating room. Here you perform operations for your patients.";
        locale[32] = "Available operations are here.";
        locale[33] = "It seems that microbes have started here. We need to destroy them.";
        locale[34] = "This is the microbe kill button.";
        locale[35] = "When the microbe flies in this zone, press the button for the destruction of the microbe.";
        locale[36] = "It seems the bone is broken.Put the pieces of bone in the right places.";
        locale[37] = "After you cure the bone, press this button.";
        locale[38] = "This is inventory. All food and medicine are stored here.";
        locale[39] = "Transfer the pony to the ward.";
        locale[40] = "These are wards. There are ponies that are on treatment.";
        locale[41] = "To see the full status of the pony - click on this button.";
        locale[42] = "Welcome to the hospital, here you will be engaged in treating patients!";
        locale[43] = "In this place there will be new patients. You have to inspect them, and after the inspection, treat them.";
        locale[44] = "In order to examine new patients, put the patient on a bed, and carry out an inspection - measure pressure, temperature, pulse. You will be given a diagnosis and instructions for treatment.";
        locale[45] = "After examining the patient, you can view the list of illnesses and treatment of the patient by clicking on this button.";
        locale[46] = "This is a pill store. Here you can buy the necessary pills for the treatment of patients.";
        locale[47] = "This is a treatment room. In this room you will feed the patients with pills if they are prescribed after the examination. You can also feed patients not on a bed - you can take tablets from a backpack and bring it to your mouth.";
        locale[48] = "This is the operating room. In this room, you will perform operations on patients if they are assigned after examining the patient.";
        locale[49] = "After all the treatment points have been completed, you will need to take the patient for a follow-up visit to the bed checkup. With successful treatment, you will be given a reward. New patients will come to the hospital, carefully treat them!";
        // Index 59 differs from this one only in wording ("at the top"), so an exact-text lookup
        // still tells the two apart.
        locale[50] = "You can re-view tutorial by clicking on the question button on top of the screen. Have a nice game!";
        locale[51] = "You are on the street. Here you can play with your animals and buy different items for them.";
        locale[52] = "This is a grocery store. Here you can buy food for your animals.";
        locale[53] = "This is a furniture store. Here you can buy different furniture to diversify your hospital or shelter.";
        locale[54] = "This is a hairdresser. Here you can make your patients a trendy hairstyle.";
        locale[55] = "This is a clothing store. Here you can buy fashionable outfit for your animals.";
        locale[56] = "This is the orphanage door. Here you can arrange your pets and care for them.";
        locale[57] = "This is the door of the hospital. Patients come to the hospital for treatment.";
        locale[58] = "This is a pointer. It opens a map of the world, with the help of which you can get to any location.";
        locale[59] = "You can re-view tutorial by clicking on the question button at the top of the screen. Have a nice game!";
        // Placeholder slots keep later indices fixed. Because getLocalizatedString takes the first
        // exact match, the text "RESERVED" always resolves to index 60.
        locale[60] = "RESERVED";
        locale[61] = "RESERVED";
        locale[62] = "RESERVED";
        locale[63] = "RESERVED";
        locale[64] = "This is a sawmill. Here you can make some money.";
        locale[65] = "Click on the axe to hit the tree.";
        locale[66] = "Click this button to enhance the axe.";
        locale[67] = "To select a stronger tree, click here. The reward for a stronger tree is higher.";
        locale[68] = "To go home, click here.";
        locale[69] = "You can re-watch the training by clicking on the question button on top of the screen. Enjoy the game!";
        locale[70] = "Loading";
        locale[71] = "RESERVED";
        locale[72] = "RESERVED";
        locale[73] = "RESERVED";
        // Indices 74 and 75 describe camera controls; 76 to 78 are fixed coin amounts written into
        // the text.
        locale[74] = "This is a pony tracking button.";
        locale[75] = "This is a button for the camera's zoom in and out.";
        locale[76] = "100 coins.";
        locale[77] = "250 coins.";
        locale[78] = "500 coins.";
        locale[79] = "Release";
        locale[80] = "To hospital";
        locale[81] = "Solution:";
        locale[82] = "Treatment:";
        // The embedded newline splits the message across two lines in a UI Text.
        locale[83] = "You received medicines.\nClick on the message to receive.";
        locale[84] = "Cure List:";

        // Indices 85 to 89 make up the daily bonus panel.
        locale[85] = "Come into the game every day to increase the daily bonus.";
        locale[86] = "Today's Bonus:";
        locale[87] = "Day 1:";
        locale[88] = "Day 2:";
        locale[89] = "Day 3+:";

        // Medicine names occupy indices 90 to 96.
        locale[90] = "Aspirin";
        locale[91] = "Zekorin";
        locale[92] = "Belkozin";
        locale[93] = "Molestin";
        locale[94] = "Vitamin";
        locale[95] = "Badjer Jeez";
        locale[96] = "Antibiotic";

        // Rating prompt, indices 97 to 100.
        locale[97] = "Rate us :)";
        locale[98] = "By this you help the game develop";
        locale[99] = "Rate";
        locale[100] = "Later";

        // Pony creation dialog, indices 101 to 104.
        locale[101] = "Create pony";
        locale[102] = "Later you can change pony color.";
        locale[103] = "Create";
        locale[104] = "Cancel";

        // Index 105 and 106 are single labels; food item names follow from 107 to 121.
        locale[105] = "Random";
        locale[106] = "Operation";
        locale[107] = "Cake Blue";
        locale[108] = "Cake Pink";
        locale[109] = "Cookie";
        locale[110] = "Cupcake Brown";
        locale[111] = "Cupcake Pink";
        locale[112] = "Donut Pink";
        locale[113] = "Donut Brown";
        locale[114] = "Icecream Yellow";
        locale[115] = "Icecream Brown";
        locale[116] = "Eskimo Pie Pink";
        locale[117] = "Eskimo Pie Brown";
        locale[118] = "Lolipop Pink";
        locale[119] = "Apple Red";
        locale[120] = "Apple Yellow";
        locale[121] = "Banana";

		locale[122] = "Current hairs";

        // Ends with a space, so any value appended after it stays separated; 125 follows the same
        // pattern.
        locale[123] = "Time left: ";
        locale[124] = "Open the gift!";

        locale[125] = "You've got: ";
        locale[126] = "Reward";

        locale[127] = "Congratulations!";
        // The reward amount is part of the text itself, so a change in the awarded coins needs
        // this string changed in both tables.
        locale[128] = "You cured the patient!\nYour reward: 1000 coins!";

        // Reset confirmation, indices 129 and 130.
        locale[129] = "Reset Game";
        locale[130] = "Are you sure?";

        // More placeholder slots, 131 to 133, holding the diagnosis indices below in place.
        locale[131] = "RESERVED";
        locale[132] = "RESERVED";
        locale[133] = "RESERVED";

        // Diagnosis names, indices 134 to 139.
        locale[134] = "Cold";
        locale[135] = "Headache";
        locale[136] = "Prostration";
        locale[137] = "Broken Hand";
        locale[138] = "Broken Leg";
        locale[139] = "Damaged Kidney";

        // Furniture categories, indices 140 to 144, the last assigned slot.
        locale[140] = "Beds";
        locale[141] = "Flowers";
        locale[142] = "Lockers";
        locale[143] = "Lamps";
        locale[144] = "Pictures";
    }
}
