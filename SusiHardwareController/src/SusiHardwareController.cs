/*
 * Wraps the native Susi4 board library in a COM-visible class whose state is all static and shared
 * by every instance. InitializeHardware starts the library and then probes SMBus, the GPIO banks
 * and the GPIO pins in that order. Each probe records its outcome in a flag, and the SUSI flag
 * becomes true only when all three succeed. InitializePins reads the bank list that InitializeGPIO
 * fills, so the two must run in that order. WriteI2C sends one byte over SMBus, and FlagJoyStick
 * reads the levels of bank 0 and reports a single bit.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Text.RegularExpressions;

using System.Runtime.InteropServices;


/// <summary>
/// The fixed GUID gives COM clients a stable identity to bind to.
/// </summary>
[ComVisible(true)]
[Guid("A244CF27-5EEE-49DC-95B2-7D4C59D6FD53")]
public class SusiHardwareController
{
    private const int MAX_BANK_NUM = 4;

    public string valor;

    /// <summary>
    /// One GPIO bank: SupportInput and SupportOutput are bitmasks filled by the caps query, where
    /// bit j stands for pin j of the bank.
    /// </summary>
    private class DeviceInfo
    {
        public UInt32 ID;
        public UInt32 SupportInput;
        public UInt32 SupportOutput;

        public DeviceInfo(UInt32 DeviceID)
        {
            ID = DeviceID;
            SupportInput = 0;
            SupportOutput = 0;
        }
    }

    private class DevPinInfo
    {
        public UInt32 ID;

        private string _Name = "";
        public string Name { get { return _Name; } }

        public override string ToString()
        {
            return string.Format("{0} ({1})", ID, Name);
        }

        /// <summary>
        /// The pin name is looked up through the board string call, with BufferSize passed by ref.
        /// If that call returns nonzero, Name stays empty.
        /// </summary>
        public DevPinInfo(UInt32 DeviceID)
        {
            ID = DeviceID;
            UInt32 BufferSize = 32;
            StringBuilder sb = new StringBuilder((int)BufferSize);
            if (0u == Susi4.APIs.SusiBoard.SusiBoardGetStringA(
                    Susi4.APIs.SusiBoard.SUSI_ID_MAPPING_GET_NAME_GPIO(ID), sb, ref BufferSize))
            {
                _Name = sb.ToString();
            }
        }
    }

    private DevPinInfo DevPin = null;

    /// <summary>
    /// These lists are only ever appended to in the code shown, so each call to the initializers
    /// adds its entries again.
    /// </summary>
    static List<DeviceInfo> DevList = new List<DeviceInfo>();
    static DeviceInfo Dev = null;

    static List<DevPinInfo> DevPinList = new List<DevPinInfo>();

    static bool conectado = false;
    public static bool Conexao
    {
        get { return conectado; }
        set { conectado = false; }
    }

    static bool conectadoI2C = false;
    public static bool ConexaoI2C
    {
        get { return conectadoI2C; }
        set { conectadoI2C = false; }
    }

    static bool pinstatus = false;
    public static bool PIN
    {
        get { return pinstatus; }
        set { pinstatus = false; }
    }

    static bool gpiostatus = false;
    public static bool GPIO
    {
        get { return gpiostatus; }
        set { gpiostatus = false; }
    }

    static bool susistatus = false;
    public static bool SUSI
    {
        get { return susistatus; }
        set { susistatus = false; }
    }

    static List<String> logFluxo = new List<string>();
    public static List<byte[]> listaComandoEnviar = new List<byte[]>();
    public static List<byte[]> listaComandosEnviarAsync = new List<byte[]>();


    /// <summary>
    /// Returns 0 on every path, so callers learn the outcome from the SUSI flag rather than from
    /// the return value.
    /// </summary>
    public static int InitializeHardware()
    {
        try
        {
            UInt32 ret = 0u;
            ret = Susi4.APIs.SusiLib.SusiLibInitialize();
            // Any return code other than 0 or 0xFFFFFFFE ends the call before probing, and the
            // status flags keep their previous values.
            if (ret != 0u && ret != 0xFFFFFFFEu)
                return 0;

            InitializeSMB();
            InitializeGPIO();
            InitializePins();

            if (conectadoI2C == true && gpiostatus == true && pinstatus == true)
                susistatus = true;
            else
                susistatus = false;
        }
        catch
        {
            susistatus = false;
            return 0;
        }
        return 0;
    }

    public static void InitializeSMB()
    {
        try
        {
            UInt32 ret;
            UInt32 value = 0;
            // Whether this board value read succeeds is the only thing the SMBus flag depends on.
            ret = Susi4.APIs.SusiBoard.SusiBoardGetValue(196608u, ref value);
            if (ret == 0u)
            {
                conectadoI2C = true;
            }
            else
            {
                conectadoI2C = false;
            }
        }
        catch
        {
            conectadoI2C = false;
        }

    }



    public static void InitializeGPIO()
    {
        try
        {
            gpiostatus = false;
            UInt32 ret;
            // Banks 0 to 3 are probed. A bank is kept only if both its input and output caps
            // queries succeed, and gpiostatus ends true if at least one bank was added.
            for (int i = 0; i < MAX_BANK_NUM; i++)
            {
                DeviceInfo device = new DeviceInfo(Susi4.APIs.SusiGPIO.SUSI_ID_GPIO_BANK((uint)i));
                ret = Susi4.APIs.SusiGPIO.SusiGPIOGetCaps(device.ID, 0u, out device.SupportInput);
                if (ret != 0u)
                    // This Gpio Group not Support
                    continue;

                ret = Susi4.APIs.SusiGPIO.SusiGPIOGetCaps(device.ID, 1u, out device.SupportOutput);
                if (ret != 0u)
                    continue;

                DevList.Add(device);
                gpiostatus = true;
            }
        }
        catch
        {
            gpiostatus = false;
        }
    }

    public static void InitializePins()
    {
        try
        {
            StringBuilder sb = new StringBuilder(32);
            UInt32 ret, InputBit, OutputBit, DirBits;
            // Variable i for each gpio group (bank 0 ~ 0 defined in sample code).
            for (int i = 0; i < 1; i++)
            {
                // Variable j for each gpio pin in each gpio group (a bank includes 32 pins defined in sample code) .
                for (int j = 0; j < 32; j++)
                {
                    // For j = 5 the mask is 0x20. The pin is kept if bank 0 supports it as an
                    // input or as an output, and its id is (0 << 5) + 5 = 5.
                    InputBit = (1u << j);
                    OutputBit = (1u << j);
                    // DevList[0] throws if no bank was added, and the catch then sets pinstatus to
                    // false.
                    if ((DevList[i].SupportInput & InputBit) > 0 || (DevList[i].SupportOutput & OutputBit) != 0)
                    {
                        DevPinInfo devpin = new DevPinInfo((uint)((i << 5) + j));
                        DevPinList.Add(devpin);
                    }
                }
            }

            // This gives 0xFF, which with the 0xff mask sets the direction of pins 0 to 7 of bank
            // 0.
            DirBits = Convert.ToUInt32("11111111", 2);
            ret = Susi4.APIs.SusiGPIO.SusiGPIOSetDirection(Susi4.APIs.SusiGPIO.SUSI_ID_GPIO_BANK(0u), 0xff, DirBits);
            if (ret != 0u)
            {
                pinstatus = false;
                return;
            }

            pinstatus = true;

        }
        catch
        {
            pinstatus = false;
        }
        
    }

    public static int WriteI2C (string endereco, char comando, byte dado)
    {
        UInt32 ret;

        // The address is parsed as hex, so "50" becomes 0x50. Text that is not hex or exceeds 0xFF
        // throws, and nothing here catches it.
        byte end = Convert.ToByte(endereco, 16);
        // The char becomes its code, so 'A' becomes 65, and a char above 255 throws
        // OverflowException.
        byte com = Convert.ToByte(comando);


        ret = Susi4.APIs.SusiSMB.SusiSMBWriteByte(0u, end, com, dado);
        if (ret != 0u)
        {
            return 0;
        }
        return 0;
    }


    public static int FlagJoyStick()
    {
        UInt32 ret;
        UInt32 currentLevel;

        ret = Susi4.APIs.SusiGPIO.SusiGPIOGetLevel(Susi4.APIs.SusiGPIO.SUSI_ID_GPIO_BANK(0u), 0xff, out currentLevel);
        // The string is padded to 8 digits with bit 7 first, so index 3 is bit 4. For example, a
        // level of 0x10 gives "00010000" and the method returns 1.
        var binario = Convert.ToString(currentLevel & 0xff, 2).PadLeft(8, '0');
        if (ret == 0u)
        {
            return binario[3] - '0';
        }
        else
            return binario[3] - '0';
    }
}
