// ZalviVelVer and PublicSN are compiled from the Web's Web/Lib files, so that Core and the Web
// share one version number.
global using Web.Lib;
