namespace Dalsaza
{
    /// <summary>
    /// The game's id on its server and the enums that name its sounds, tutorial steps, effects and words.
    /// </summary>
    public static class SpecialData
    {
        public const string GameID = "color-sort";

        public static class Sound
        {
            public enum Sfx { ClickBottle, FalseSelect, Fill_Bottle, Pop, StartLevel, Win }
            public enum Audio { Audio }
        }

        public enum Tutorial { Idle, Wait, Show, Push_Color, Pop_Color, Second_Level }

        public enum Particle { FillBottle }

        public enum MaterialLanguage { Normal, Outline }

        public static class Language
        {
            // Each value is category * 1000 + item in the language data.
            public enum Default { Play = 0, Shop = 1, Event = 2, Win = 1000, Lose = 1001 }
        }
    }
}
