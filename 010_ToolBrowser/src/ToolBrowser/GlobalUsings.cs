// WRegisterRootKeyType is 013's enum (DrasaNix.Utils, file linked in CefDSWeb.csproj).
global using WRegisterRootKeyType = DrasaNix.Utils.WRegisterRootKeyType;
