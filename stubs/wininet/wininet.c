/* Stand-in for Windows' wininet.dll: the one call QuasaNo makes, InternetSetOption (DranoVel.Logout stops
   the sign-in cookies from being kept). There is no WinINet cookie store here, so it accepts the option and
   does nothing. Built by test.sh: gcc -shared -fPIC -o libwininet.so wininet.c */
int InternetSetOption(void *internet, int option, void *buffer, int bufferLength)
{
    return 1;
}
