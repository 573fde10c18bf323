// Stand-in for the board's driver library: a simulated board in memory, not the board's hardware.
// Its state is public static, so that a test can change the board. Status 0 is success.
using System;
using System.Collections.Generic;
using System.Text;

namespace Susi4.APIs
{
    public static class SusiLib
    {
        public static bool Initialized;

        public static UInt32 SusiLibInitialize()
        {
            if (Initialized)
                return 0xFFFFFFFEu;
            Initialized = true;
            return 0u;
        }
    }

    public static class SusiBoard
    {
        public const UInt32 NotSupported = 0xFFFFFCFFu;

        // The board's values by id; 0x30000 is there when the board has its I2C bus.
        public static Dictionary<UInt32, UInt32> Values = new Dictionary<UInt32, UInt32> { { 0x30000u, 1u } };

        public static UInt32 SusiBoardGetValue(UInt32 Id, ref UInt32 Value)
        {
            return Values.TryGetValue(Id, out Value) ? 0u : NotSupported;
        }

        public static UInt32 SUSI_ID_MAPPING_GET_NAME_GPIO(UInt32 Pin)
        {
            return 0x1000000u | Pin;
        }

        public static UInt32 SusiBoardGetStringA(UInt32 Id, StringBuilder Text, ref UInt32 Size)
        {
            UInt32 pin = Id & 0xFFFFFFu;
            SusiGPIO.Bank bank;
            if ((Id >> 24) != 1u || !SusiGPIO.Banks.TryGetValue(pin >> 5, out bank)
                || ((bank.Input | bank.Output) & (1u << (int)(pin & 31u))) == 0u)
                return NotSupported;
            Text.Clear().Append("GPIO" + pin);
            Size = (UInt32)Text.Length + 1u;
            return 0u;
        }
    }

    public static class SusiGPIO
    {
        public class Bank
        {
            public UInt32 Input, Output, Direction, Level;
        }

        // The board's GPIO banks by number: bank 0 has 8 pins that can each be input and output, all low.
        public static Dictionary<UInt32, Bank> Banks = new Dictionary<UInt32, Bank> { { 0u, new Bank { Input = 0xFFu, Output = 0xFFu } } };

        public static UInt32 SUSI_ID_GPIO_BANK(UInt32 Bank)
        {
            return 0x10000u + Bank;
        }

        private static Bank Find(UInt32 Id)
        {
            Bank bank;
            Banks.TryGetValue(Id - 0x10000u, out bank);
            return bank;
        }

        public static UInt32 SusiGPIOGetCaps(UInt32 Id, UInt32 ItemId, out UInt32 Value)
        {
            Bank bank = Find(Id);
            Value = bank == null ? 0u : ItemId == 0u ? bank.Input : bank.Output;
            return bank == null || ItemId > 1u ? SusiBoard.NotSupported : 0u;
        }

        public static UInt32 SusiGPIOSetDirection(UInt32 Id, UInt32 Bitmask, UInt32 Direction)
        {
            Bank bank = Find(Id);
            if (bank == null)
                return SusiBoard.NotSupported;
            bank.Direction = (bank.Direction & ~Bitmask) | (Direction & Bitmask);
            return 0u;
        }

        public static UInt32 SusiGPIOGetLevel(UInt32 Id, UInt32 Bitmask, out UInt32 Value)
        {
            Bank bank = Find(Id);
            Value = bank == null ? 0u : bank.Level & Bitmask;
            return bank == null ? SusiBoard.NotSupported : 0u;
        }
    }

    public static class SusiSMB
    {
        // What the devices on the I2C bus hold, by device address and register.
        public static Dictionary<(byte Address, byte Command), byte> Registers = new Dictionary<(byte, byte), byte>();

        public static UInt32 SusiSMBWriteByte(UInt32 Id, byte Address, byte Command, byte Data)
        {
            if (!SusiBoard.Values.ContainsKey(0x30000u))
                return SusiBoard.NotSupported;
            Registers[(Address, Command)] = Data;
            Console.WriteLine("SMBus write 0x{0:X2} cmd 0x{1:X2} = 0x{2:X2}", Address, Command, Data);
            return 0u;
        }
    }
}
