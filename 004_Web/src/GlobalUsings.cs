// The code names the enums of CommonLib.Enums as Enums.X
global using Enums = CommonLib.Enums;
