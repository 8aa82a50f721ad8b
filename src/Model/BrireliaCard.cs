/*
 * Maps each BrireliaCardType to its localized texts, image and theme color. Every property is
 * recomputed on each read by switching on CardType, which is the only stored value. The text
 * getters read Lang resources, Image loads a named file through ImageSource.FromFile, and Color
 * resolves a resource key through ColorsManager. AllCards builds one card per enum value, so a new
 * enum member appears there automatically. Until each switch lists that member, its texts and
 * image are null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Graphics;
using ZalraVex.Languages;
using ZalraVex.Utils;
using static Microsoft.Maui.Controls.ImageSource;

namespace ZalraVex.Model
{
    public class BrireliaCard
    {
        /// <summary>
        /// Set once in the constructor and never changed, so every other property derives from it.
        /// </summary>
        public BrireliaCardType CardType { get; }

        /// <summary>
        /// Each text getter returns null for a BrireliaCardType value that its switch does not
        /// list.
        /// </summary>
        public string Name => GetCardName();

        public string ShortName => GetCardShortName();

        public string TypeName => GetCardTypeName();

        public string Description => GetCardDesc();

        /// <summary>
        /// Calls FromFile on every read, so each binding gets a new ImageSource object.
        /// </summary>
        public Microsoft.Maui.Controls.ImageSource Image => GetImageSource();

        public Color Color => GetCardColor();

        public BrireliaCard(BrireliaCardType cardType)
        {
            CardType = cardType;
        }

        private string GetCardName()
        {
            switch (CardType)
            {
                case BrireliaCardType.AllClubs:
                    return Lang.AllClubsName;
                case BrireliaCardType.Young:
                    return Lang.YoungName;
                case BrireliaCardType.Travel:
                    return Lang.TravelName;
                case BrireliaCardType.OneClub:
                    return Lang.OneClubName;
            }
            return null;
        }

        private string GetCardShortName()
        {
            switch (CardType)
            {
                case BrireliaCardType.AllClubs:
                    return Lang.AllClubsNameShort;
                case BrireliaCardType.Young:
                    return Lang.YoungNameShort;
                case BrireliaCardType.Travel:
                    return Lang.TravelNameShort;
                case BrireliaCardType.OneClub:
                    return Lang.OneClubNameShort;
            }
            return null;
        }

        private string GetCardTypeName()
        {
            switch (CardType)
            {
                case BrireliaCardType.AllClubs:
                    return Lang.AllClubsNameType;
                case BrireliaCardType.Young:
                    return Lang.YoungNameType;
                case BrireliaCardType.Travel:
                    return Lang.TravelNameType;
                case BrireliaCardType.OneClub:
                    return Lang.OneClubNameType;
            }
            return null;
        }

        private string GetCardDesc()
        {
            switch (CardType)
            {
                case BrireliaCardType.AllClubs:
                    return Lang.AllClubsDesc;
                case BrireliaCardType.Young:
                    return Lang.YoungDesc;
                case BrireliaCardType.Travel:
                    return Lang.TravelDesc;
                case BrireliaCardType.OneClub:
                    return Lang.OneClubDesc;
            }
            return null;
        }

        private Microsoft.Maui.Controls.ImageSource GetImageSource()
        {
            switch (CardType)
            {
                case BrireliaCardType.AllClubs:
                    return FromFile("card_all_clubs");
                case BrireliaCardType.Young:
                    return FromFile("card_young");
                case BrireliaCardType.Travel:
                    return FromFile("card_travel");
                case BrireliaCardType.OneClub:
                    return FromFile("card_one_club");
            }
            return null;
        }

        /// <summary>
        /// Picks a resource key for the card type and lets ColorsManager resolve it. For an
        /// unlisted type the key stays null, and GetColor receives that null.
        /// </summary>
        private Color GetCardColor()
        {
            string key = null;
            switch (CardType)
            {
                case BrireliaCardType.AllClubs:
                    key = "ColorCardAll";
                    break;
                case BrireliaCardType.Young:
                    key = "ColorCardYoung";
                    break;
                case BrireliaCardType.Travel:
                    key = "ColorCardTravel";
                    break;
                case BrireliaCardType.OneClub:
                    key = "ColorCardOne";
                    break;
            }
            return ColorsManager.GetColor(key);
        }

        /// <summary>
        /// Builds a fresh list on every access, so a caller that modifies it does not affect later
        /// reads.
        /// </summary>
        public static List<BrireliaCard> AllCards
        {
            get
            {
                List<BrireliaCard> items = new List<BrireliaCard>();
                // Enum.GetValues returns the members ordered by their underlying numeric value,
                // and that order is the order of the returned cards.
                var types = (BrireliaCardType[])Enum.GetValues(typeof(BrireliaCardType));
                types.ToList().ForEach(ct => items.Add(new BrireliaCard(ct)));
                return items;
            }
        }
    }
}
