namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.RgbKbLighting.Const
{
   /*
   System registry entry
   KeyLightsOn
   { 0x0 : Turn Off
      0x1 : Turn On}
   KeyKeyboardMode
   { 0x01 : Static Mode
     0x02 : Animation Mode
     0x03:  System Vitals }
   KeyAniMode -- Animation Mode
   [ 0x01: Wave (default)
     0x02: BreathingCycle
     0x03 : Color Cycle
     0x04 :	Rain
     0x05 :	Random Flash
     0x06 : Star
     0x07 :	Key Pressed
     0x08 : Rainbow Pendant
     0x09 : Ripple
     0x0A : Color Pulse
     0x0B :	Morphing Colors
     0x0C : Colored Storm
     0x0D : One Key Pressed
     0x0E : Zebra Row
    0x0F : Scanning
    0x10 :  Looping Fireworks
    0x11 :  Color Turn
    0x12 :  Zebra Lightning ]
   KeyScheme - Scheme
   {0x01: Dots
      0x02: Electro
      0x03: Expand
      0x04: Liquid
      0x05 : Rain
      0x06: Rainbow
      0x07: Sky
      0x08: Snow
      0x09: Starry
      0x0A: Storm
      0x0B : Tetris
      0x0C : Wave
      0x0D : Golden
      0x0E : RoseGold
      0x0F : Silver
      0x10 : Tech
   KeyTheme - Theme
   { 0x01: Volcano
      0x02: Ice_Age
      0x03: Galaxy
      0x04: Enigma
      0x05: Freedom
      0x06: Earth
      0x07 : Firestone
      0x08 : Retro
      0x09 : Summer
        0x0A : Synthwave
        0x0B : SunBright
        0x0C : Tropics
        0x0D : Unplugged
        0x0E : Vapor
        0x0F : Arctic
        0x10 : Bloom
        0x11 : CrystalClear
        0x12 : DeepSea
        0x13 : Determined
        0x14 : Honey
        0x15 : HopGreen
        0x16 : NeonXtreme
        
      KeySpeed - Speed
      { 0x01: Slow
         0x03 :	Medium(default)
         0x05 :	Fast }
      KeyDirection - Direction
      { 0x01: None
         0x02 : Horizontal Right(default)
         0x03 :	Horizontal Left
         0x04 : Vertical Up
         0x05 : Vertical Down }
         
      KeySize - 
      { 0x00 : Small(default)
         0x01 : Medium
         0x02 : Large}
      KeyColorArray - array of string to indicate color, default it is { "FF0000" (red), "00FF00" (green) ,  "0000FF" (blue) } 
      
      Static - static mode
      RedCommand - int
      GreenCommand - int
      BlueCommand - int
      KeyStaticMode
      {
         0x01 - Save effect is invalid, sbios shal clear data - v
         0x03 : Red (command to write in nb1jea02.dat) - v
         0x05 : Yellow  (command to write in nb1jea02.dat)
         0x07 : Green (command to write in nb1jea02.dat) - v
         0x09 : Blue  (command to write in nb1jea02.dat) - v
         0x0B : Mixed
         0x0E : Turn Off  (command to write in nb1jea02.dat) - v
         0x11 : Key Color
      }
   */
   public class RegistryConst
   {
      /// <summary>
      /// The value codes for each key are given in the block comment above.
      /// </summary>
      public const string KeyLightsOnName = @"LightsOn";
      public const string KeyKeyboardModeName = @"KbLightingMode";
      public const string KeyAniMode = @"AniEffect";
      public const string KeyScheme = @"Scheme";
      public const string KeyTheme = @"Theme";
      public const string KeySpeed = @"Speed";
      public const string KeyDirection = @"Direction";
      public const string KeySize = @"Size";
      /// <summary>
      /// Stored as an array of hex color strings, with red, green and blue as the default.
      /// </summary>
      public const string KeyColorArray = @"ColorArray";

      public const string KeyLastRedCommand = @"LastRedCommand";
      public const string KeyLastGreenCommand = @"LastGreenCommand";
      public const string KeyLastBlueCommand = @"LastBlueCommand";

      /// <summary>
      /// Holds one of the KeyStaticMode codes listed above.
      /// </summary>
      public const string KeyStaticMode = @"StaticTemplate";
      public const string KeyKeyName = "Key";

      /// <summary>
      /// Zone key names for keyboards split into two zones; each zone stores a name and a color.
      /// </summary>
      public const string KeyKBZone0Name = "zone0";
      public const string KeyKBZone1Name = "zone1";
      public const string KeyKBZoneName = "zoneName";
      public const string KeyKBZoneColor = "zoneColor";
   }
}
