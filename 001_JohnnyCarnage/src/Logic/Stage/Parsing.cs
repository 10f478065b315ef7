/*
 * Converts level text labels into room, vending, trap and exit-door enum values. Each method
 * matches the exact, case-sensitive string. Any text not listed, null included, falls into the
 * default branch and yields the first value of its switch.
 */
using JohnnyCarnage.Logic.Stage.Room;

namespace JohnnyCarnage.Logic.Stage
{
    static class Parsing
    {
        public static RoomTypes ParseRoomType(string text)
        {
            RoomTypes type = RoomTypes.Standard;

            // Standard is both the default and the fallback, so a misspelled room type becomes
            // Standard without any error.
            switch (text)
            {
                default:
                case "Standard":
                    type = RoomTypes.Standard;
                    break;
                case "Start":
                    type = RoomTypes.Start;
                    break;
            }

            return type;
        }

        public static VendingType ParseVendingType(string text)
        {
            VendingType type = VendingType.Weapon;

            // "Grenades" is the only label that changes the result from Weapon.
            switch (text)
            {
                default:
                case "Weapon":
                    type = VendingType.Weapon;
                    break;
                case "Grenades":
                    type = VendingType.Grenades;
                    break;
            }

            return type;
        }

        public static TrapTypes ParseTrapType(string text)
        {
            TrapTypes type = TrapTypes.Fire;

            // Three trap names are recognised; any other text becomes Fire.
            switch (text)
            {
                default:
                case "Fire":
                    type = TrapTypes.Fire;
                    break;
                case "Lightning":
                    type = TrapTypes.Lightning;
                    break;
                case "Freeze":
                    type = TrapTypes.Freeze;
                    break;
            }

            return type;

        }

        public static ExitDoorType ParseExitDoorType(string text)
        {
            ExitDoorType type = ExitDoorType.Standard;

            // Only "Bonus" yields a bonus door; every other label gives Standard.
            switch (text)
            {
                default:
                case "Standard":
                    type = ExitDoorType.Standard;
                    break;
                case "Bonus":
                    type = ExitDoorType.Bonus;
                    break;
            }

            return type;
        }


    }
}
