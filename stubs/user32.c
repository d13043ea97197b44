/*
 * Stand-in for the Windows desktop's wallpaper call (SystemParametersInfo in user32.dll), so the
 * program runs under Mono on Linux. It does not change any desktop: for SPI_SETDESKWALLPAPER it
 * prints one line with the path of the bitmap that would become the wallpaper, then reports
 * success. Built as libuser32.dll.so beside DesktopSlideshow.exe, where Mono looks first.
 */
#include <stdio.h>

#define SPI_SETDESKWALLPAPER 20

int SystemParametersInfo(int uAction, int uParam, const char *lpvParam, int fuWinIni)
{
	if (uAction == SPI_SETDESKWALLPAPER) {
		printf("wallpaper: %s\n", lpvParam ? lpvParam : "");
		fflush(stdout);
	}
	return 1;
}

int SystemParametersInfoA(int uAction, int uParam, const char *lpvParam, int fuWinIni)
{
	return SystemParametersInfo(uAction, uParam, lpvParam, fuWinIni);
}
