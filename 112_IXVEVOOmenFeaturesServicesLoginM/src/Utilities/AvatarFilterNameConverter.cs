/*
 * Maps an avatar metadata category string to its localized filter label from the project
 * resources. A value with no matching case is passed through unchanged, so the caller always gets
 * a displayable string.
 */
namespace IXVEVO.Omen.Features.Services.Login.Modal.Utilities
{
    internal class AvatarFilterNameConverter
    {
        public static string Convert(string metaDataCategory)
        {

            // The match is exact and case-sensitive: "Scifi" maps to the SciFi label, but "SciFi"
            // or "Action Adventure" fall through to default. A null input also reaches default and
            // comes back as null.
            switch (metaDataCategory)
            {
                case "ActionAdventure":
                    return Properties.Resources.Filter_Action_Adventure;
                case "BattleRoyale":
                    return Properties.Resources.Filter_Battle_Royale;
                case "Creatures":
                    return Properties.Resources.Filter_Creatures;
                case "Family":
                    return Properties.Resources.Filter_Family;
                case "Fighting":
                    return Properties.Resources.Filter_Fighting;
                case "Horror":
                    return Properties.Resources.Filter_Horror;
                case "Items":
                    return Properties.Resources.Filter_Items;
                case "Miscellaneous":
                    return Properties.Resources.Filter_Miscellaneous;
                case "MOBA":
                    return Properties.Resources.Filter_MOBA;
                case "Pattern":
                    return Properties.Resources.Filter_Pattern;
                case "Racing":
                    return Properties.Resources.Filter_Racing;
                case "Retro":
                    return Properties.Resources.Filter_Retro;
                case "RPG":
                    return Properties.Resources.Filter_RPG;
                case "Shooter":
                    return Properties.Resources.Filter_Shooter;
                case "Strategy":
                    return Properties.Resources.Filter_Strategy;
                case "Simple":
                    return Properties.Resources.Filter_Simple;
                case "Simulator":
                    return Properties.Resources.Filter_Simulator;
                case "Sports":
                    return Properties.Resources.Filter_Sports;
                case "Survival":
                    return Properties.Resources.Filter_Survival;
                case "Scifi":
                    return Properties.Resources.Filter_SciFi;
                case "Fantasy":
                    return Properties.Resources.Filter_Fantasy;
                // The cases from here down are game titles, not genres, and their spaces are part
                // of the key, so "Road96" would not match.
                case "Road 96":
                    return Properties.Resources.Filter_Road_96;
                case "Black Desert":
                    return Properties.Resources.Filter_Black_Desert;
                case "Crossfire Legion":
                    return Properties.Resources.Filter_Crossfire_Legion;
                case "Eternal Return":
                    return Properties.Resources.Filter_Eternal_Return;
                case "Jackbox Party Pack":
                    return Properties.Resources.Filter_Jackbox_Party_Pack;
                case "Street Fighter V":
                    return Properties.Resources.Filter_Street_Fighter_V;
                default:
                    // Unknown categories such as "Puzzle" are shown raw, so adding a category on
                    // the data side without a case here shows its untranslated key.
                    return metaDataCategory; // return metaData if string not found
            }
        }
    }


}
