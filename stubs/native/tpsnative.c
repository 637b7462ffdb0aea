/*
 * Stand-in for the native calls the controls library (DRAVEVIO.Robotics.Tps.Windows.Forms) makes
 * on its desktop branch into Windows' gdi32.dll and the pendant's AdaptBase.dll (user32.dll and
 * coredll.dll are mapped here too; none of their functions is called on this branch). Only the
 * called functions are here. They draw for real through libgdiplus, which Mono's System.Drawing
 * runs on: there Graphics.GetHdc hands out the GpGraphics itself as the HDC (GdipGetDC), and
 * Bitmap.GetHbitmap / Bitmap.FromHbitmap hand a GpBitmap over as the HBITMAP. A memory DC made
 * by CreateCompatibleDC is a small record that holds the bitmap selected into it.
 * The dllmap in DRAVEVIO.Robotics.Tps.Windows.Forms.dll.config maps the DLL names to this library.
 */
#include <stdlib.h>

typedef int GpStatus;
typedef void GpGraphics;
typedef void GpImage;

extern GpStatus GdipGetDC(GpGraphics *graphics, void **hdc);
extern GpStatus GdipReleaseDC(GpGraphics *graphics, void *hdc);
extern GpStatus GdipDrawImageRectRectI(GpGraphics *graphics, GpImage *image,
	int dstx, int dsty, int dstwidth, int dstheight,
	int srcx, int srcy, int srcwidth, int srcheight,
	int srcUnit, void *imageAttributes, void *callback, void *callbackData);
extern GpStatus GdipCreateBitmapFromScan0(int width, int height, int stride, int format,
	unsigned char *scan0, GpImage **bitmap);
extern GpStatus GdipDisposeImage(GpImage *image);

#define UnitPixel 2
#define PixelFormat32bppRGB 0x00022009
#define SRCCOPY 0x00CC0020

/* A memory DC: the bitmap selected into it, and the 1 x 1 bitmap it starts with. */
typedef struct MemoryDC {
	GpImage *selected;
	GpImage *initial;
	struct MemoryDC *next;
} MemoryDC;

static MemoryDC *memoryDCs;

static MemoryDC *find_memory_dc(void *hdc)
{
	MemoryDC *dc;
	for (dc = memoryDCs; dc != NULL; dc = dc->next)
		if (dc == hdc)
			return dc;
	return NULL;
}

/* gdi32 */

void *CreateCompatibleDC(void *hdc)
{
	MemoryDC *dc = calloc(1, sizeof(MemoryDC));
	if (dc == NULL)
		return NULL;
	if (GdipCreateBitmapFromScan0(1, 1, 0, PixelFormat32bppRGB, NULL, &dc->initial) != 0) {
		free(dc);
		return NULL;
	}
	dc->selected = dc->initial;
	dc->next = memoryDCs;
	memoryDCs = dc;
	return dc;
}

int DeleteDC(void *hdc)
{
	MemoryDC **link;
	for (link = &memoryDCs; *link != NULL; link = &(*link)->next) {
		if (*link == hdc) {
			MemoryDC *dc = *link;
			*link = dc->next;
			GdipDisposeImage(dc->initial);
			free(dc);
			return 1;
		}
	}
	return 0;
}

/* Selects a bitmap into a memory DC and returns the one it held before. */
void *SelectObject(void *hdc, void *hgdiobj)
{
	MemoryDC *dc = find_memory_dc(hdc);
	void *old;
	if (dc == NULL || hgdiobj == NULL)
		return NULL;
	old = dc->selected;
	dc->selected = hgdiobj;
	return old;
}

/* The only objects made here or handed over are bitmaps. */
int DeleteObject(void *hobj)
{
	if (hobj == NULL)
		return 0;
	return GdipDisposeImage(hobj) == 0;
}

void *CreateCompatibleBitmap(void *hdc, int width, int height)
{
	GpImage *bitmap = NULL;
	if (width <= 0 || height <= 0)
		return NULL;
	if (GdipCreateBitmapFromScan0(width, height, 0, PixelFormat32bppRGB, NULL, &bitmap) != 0)
		return NULL;
	return bitmap;
}

/*
 * Copies (SRCCOPY) the source rectangle of the bitmap selected into hdcSrc, stretched, onto the
 * destination graphics. The destination is held by GetHdc, so it is released for the drawing and
 * taken again afterwards.
 */
int StretchBlt(void *hdcDest, int xDest, int yDest, int wDest, int hDest,
	void *hdcSrc, int xSrc, int ySrc, int wSrc, int hSrc, unsigned int rop)
{
	MemoryDC *src = find_memory_dc(hdcSrc);
	void *hdc;
	GpStatus status;
	if (src == NULL || find_memory_dc(hdcDest) != NULL || rop != SRCCOPY)
		return 0;
	if (GdipReleaseDC(hdcDest, hdcDest) != 0)
		return 0;
	status = GdipDrawImageRectRectI(hdcDest, src->selected, xDest, yDest, wDest, hDest,
		xSrc, ySrc, wSrc, hSrc, UnitPixel, NULL, NULL, NULL);
	GdipGetDC(hdcDest, &hdc);
	return status == 0;
}

/* AdaptBase */

/* The pendant's metrics: the edge (6) is 2 pixels and the border (4) 1 pixel; others 0. */
int AdaptGetSystemMetrics(int nIndex)
{
	switch (nIndex) {
	case 6:
		return 2;
	case 4:
		return 1;
	}
	return 0;
}

/* No native window manager is reachable from here: no window is reported active. */
unsigned int AdaptGetActiveWindow(void)
{
	return 0;
}

/* The windows are ordered by Mono's toolkit; nothing to move here. */
int AdaptSetWindowPos(unsigned int hWnd, unsigned int hWndInsertAfter, int x, int y, int cx,
	int cy, int uFlags)
{
	return 1;
}
