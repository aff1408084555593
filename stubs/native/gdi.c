/*
 * Stand-in for the device's renderer: the GDI calls of coredll.dll that Velrevik.dll makes
 * (Velrevik.Internal.SafeNativeMethods), handed on to libgdiplus.
 *
 * Under Mono, Graphics.GetHdc() gives libgdiplus's own GpGraphics pointer and marks it busy; each
 * call here frees it for its own Gdip* drawing and marks it busy again before it returns. The
 * state of a DC (selected pen, brush and font, background mode, viewport origin) is kept per
 * pointer. The viewport origin moves only the drawing done here, not later GDI+ drawing.
 */
#include <stdlib.h>
#include <stdint.h>
#include <math.h>

typedef int GpStatus;
typedef uint32_t ARGB;
typedef uint16_t WCHAR;
typedef struct { int X, Y, Width, Height; } GpRect;
typedef struct { float X, Y, Width, Height; } GpRectF;

GpStatus GdipGetDC(void *graphics, void **hdc);
GpStatus GdipReleaseDC(void *graphics, void *hdc);
GpStatus GdipCreateSolidFill(ARGB color, void **brush);
GpStatus GdipCreateTexture(void *image, int wrapMode, void **texture);
GpStatus GdipCreateLineBrushFromRectI(const GpRect *rect, ARGB color1, ARGB color2, int mode, int wrapMode, void **brush);
GpStatus GdipDeleteBrush(void *brush);
GpStatus GdipCreatePen1(ARGB color, float width, int unit, void **pen);
GpStatus GdipDeletePen(void *pen);
GpStatus GdipCreatePath(int fillMode, void **path);
GpStatus GdipAddPathArcI(void *path, int x, int y, int width, int height, float startAngle, float sweepAngle);
GpStatus GdipClosePathFigure(void *path);
GpStatus GdipDeletePath(void *path);
GpStatus GdipFillPath(void *graphics, void *brush, void *path);
GpStatus GdipDrawPath(void *graphics, void *pen, void *path);
GpStatus GdipFillRectangleI(void *graphics, void *brush, int x, int y, int width, int height);
GpStatus GdipCreateStringFormat(int formatAttributes, int language, void **format);
GpStatus GdipDeleteStringFormat(void *format);
GpStatus GdipMeasureString(void *graphics, const WCHAR *string, int length, const void *font, const GpRectF *layoutRect,
	const void *format, GpRectF *boundingBox, int *codepointsFitted, int *linesFilled);
GpStatus GdipCloneImage(void *image, void **cloneImage);
GpStatus GdipDisposeImage(void *image);

#define OPAQUE 2
#define DT_WORDBREAK 0x0010
#define DT_CALCRECT 0x0400
#define UNIT_PIXEL 2
#define WRAP_TILE 0
#define WRAP_TILE_FLIP_XY 3

typedef struct { int x, y; } POINT;
typedef struct { int left, top, right, bottom; } RECT;
typedef struct { int x, y; uint16_t Red, Green, Blue, Alpha; } TRIVERTEX;
typedef struct { uint32_t UpperLeft, LowerRight; } GRADIENT_RECT;

enum { PEN, SOLID_BRUSH, PATTERN_BRUSH, BITMAP };

/* A GDI object: a pen or brush made here (its handle is the object), or a bitmap handed to
 * CreatePatternBrush (its handle is the GpBitmap). Any other handle is taken as a font. */
typedef struct Object {
	void *handle;
	int type;
	uint32_t colorref;
	int width;
	void *image;
	struct Object *next;
} Object;

typedef struct Dc {
	void *hdc;
	Object *pen, *brush;
	void *font;
	int bkMode;
	POINT origin;
	struct Dc *next;
} Dc;

static Object *objects;
static Dc *dcs;

static Object *find_object(void *handle)
{
	Object *o;
	for (o = objects; o && o->handle != handle; o = o->next)
		;
	return o;
}

static Object *new_object(int type, void *handle)
{
	Object *o = calloc(1, sizeof(Object));
	o->type = type;
	o->handle = handle ? handle : o;
	o->next = objects;
	objects = o;
	return o;
}

static Dc *dc(void *hdc)
{
	Dc *d;
	for (d = dcs; d && d->hdc != hdc; d = d->next)
		;
	if (!d) {
		d = calloc(1, sizeof(Dc));
		d->hdc = hdc;
		d->bkMode = OPAQUE;
		d->next = dcs;
		dcs = d;
	}
	return d;
}

static ARGB argb(uint32_t colorref)
{
	return 0xFF000000u | (colorref & 0xFF) << 16 | (colorref & 0xFF00) | (colorref >> 16 & 0xFF);
}

/* Frees the busy GpGraphics for Gdip* calls; end() marks it busy again for its managed owner. */
static void begin(void *hdc)
{
	GdipReleaseDC(hdc, hdc);
}

static void end(void *hdc)
{
	void *h;
	GdipGetDC(hdc, &h);
}

void *CreatePen(int style, int width, uint32_t colorref)
{
	Object *o = new_object(PEN, NULL);
	o->colorref = colorref;
	o->width = width < 1 ? 1 : width;
	return o->handle;
}

void *CreateSolidBrush(uint32_t colorref)
{
	Object *o = new_object(SOLID_BRUSH, NULL);
	o->colorref = colorref;
	return o->handle;
}

/* The brush keeps its own copy of the bitmap, so the bitmap may be deleted right after. */
void *CreatePatternBrush(void *hbitmap)
{
	Object *o;
	if (!find_object(hbitmap))
		new_object(BITMAP, hbitmap);
	o = new_object(PATTERN_BRUSH, NULL);
	GdipCloneImage(hbitmap, &o->image);
	return o->handle;
}

void *SelectObject(void *hdc, void *handle)
{
	Dc *d = dc(hdc);
	Object *o = find_object(handle);
	void *previous;
	if (o && o->type == PEN) {
		previous = d->pen ? d->pen->handle : NULL;
		d->pen = o;
	} else if (o && o->type != BITMAP) {
		previous = d->brush ? d->brush->handle : NULL;
		d->brush = o;
	} else {
		previous = d->font;
		d->font = handle;
	}
	return previous;
}

int DeleteObject(void *handle)
{
	Object **p, *o;
	Dc *d;
	for (p = &objects; *p && (*p)->handle != handle; p = &(*p)->next)
		;
	if (!(o = *p))
		return 1;
	*p = o->next;
	for (d = dcs; d; d = d->next) {
		if (d->pen == o)
			d->pen = NULL;
		if (d->brush == o)
			d->brush = NULL;
	}
	if (o->type == BITMAP)
		GdipDisposeImage(o->handle);
	else if (o->type == PATTERN_BRUSH)
		GdipDisposeImage(o->image);
	free(o);
	return 1;
}

int GetBkMode(void *hdc)
{
	return dc(hdc)->bkMode;
}

int SetBkMode(void *hdc, int mode)
{
	Dc *d = dc(hdc);
	int previous = d->bkMode;
	d->bkMode = mode;
	return previous;
}

int SetViewportOrgEx(void *hdc, int x, int y, POINT *previous)
{
	Dc *d = dc(hdc);
	if (previous)
		*previous = d->origin;
	d->origin.x = x;
	d->origin.y = y;
	return 1;
}

/* Fills with the selected brush (white when none) and outlines with the selected pen (black, 1
 * pixel, when none); like GDI, the right and bottom edges lie one pixel inside the rectangle. */
int RoundRect(void *hdc, int left, int top, int right, int bottom, int width, int height)
{
	Dc *d = dc(hdc);
	int x = left + d->origin.x, y = top + d->origin.y, w = right - left - 1, h = bottom - top - 1;
	void *path, *brush = NULL, *pen = NULL;
	if (w <= 0 || h <= 0)
		return 0;
	width = width < 1 ? 1 : width > w ? w : width;
	height = height < 1 ? 1 : height > h ? h : height;
	begin(hdc);
	GdipCreatePath(0, &path);
	GdipAddPathArcI(path, x, y, width, height, 180, 90);
	GdipAddPathArcI(path, x + w - width, y, width, height, 270, 90);
	GdipAddPathArcI(path, x + w - width, y + h - height, width, height, 0, 90);
	GdipAddPathArcI(path, x, y + h - height, width, height, 90, 90);
	GdipClosePathFigure(path);
	if (d->brush && d->brush->type == PATTERN_BRUSH)
		GdipCreateTexture(d->brush->image, WRAP_TILE, &brush);
	else
		GdipCreateSolidFill(d->brush ? argb(d->brush->colorref) : 0xFFFFFFFFu, &brush);
	GdipFillPath(hdc, brush, path);
	GdipCreatePen1(d->pen ? argb(d->pen->colorref) : 0xFF000000u, d->pen ? d->pen->width : 1, UNIT_PIXEL, &pen);
	GdipDrawPath(hdc, pen, path);
	GdipDeletePen(pen);
	GdipDeleteBrush(brush);
	GdipDeletePath(path);
	end(hdc);
	return 1;
}

static ARGB vertex_argb(const TRIVERTEX *v)
{
	return 0xFF000000u | (uint32_t)(v->Red >> 8) << 16 | (uint32_t)(v->Green >> 8) << 8 | (uint32_t)(v->Blue >> 8);
}

/* mode 0 runs the colors left to right, mode 1 top to bottom. */
int GradientFill(void *hdc, const TRIVERTEX *vertices, uint32_t vertexCount, const GRADIENT_RECT *mesh, uint32_t meshCount, uint32_t mode)
{
	Dc *d = dc(hdc);
	uint32_t i;
	begin(hdc);
	for (i = 0; i < meshCount; i++) {
		const TRIVERTEX *a, *b;
		GpRect rect;
		void *brush;
		if (mesh[i].UpperLeft >= vertexCount || mesh[i].LowerRight >= vertexCount)
			continue;
		a = &vertices[mesh[i].UpperLeft];
		b = &vertices[mesh[i].LowerRight];
		rect.X = (a->x < b->x ? a->x : b->x) + d->origin.x;
		rect.Y = (a->y < b->y ? a->y : b->y) + d->origin.y;
		rect.Width = abs(b->x - a->x);
		rect.Height = abs(b->y - a->y);
		if (rect.Width == 0 || rect.Height == 0)
			continue;
		if (GdipCreateLineBrushFromRectI(&rect, vertex_argb(a), vertex_argb(b), mode == 1, WRAP_TILE_FLIP_XY, &brush) == 0) {
			GdipFillRectangleI(hdc, brush, rect.X, rect.Y, rect.Width, rect.Height);
			GdipDeleteBrush(brush);
		}
	}
	end(hdc);
	return 1;
}

/* Only measures (DT_CALCRECT), with the selected font: sets the rectangle's right and bottom and
 * returns the height of the text. Drawing is not done here and returns 0. */
int DrawText(void *hdc, const WCHAR *text, int count, RECT *rect, uint32_t format)
{
	Dc *d = dc(hdc);
	GpRectF layout = { 0, 0, 0, 0 }, box = { 0, 0, 0, 0 };
	void *stringFormat;
	int fitted, lines, height;
	if (!(format & DT_CALCRECT) || !d->font)
		return 0;
	if (count < 0)
		for (count = 0; text[count]; count++)
			;
	if (format & DT_WORDBREAK)
		layout.Width = rect->right - rect->left;
	begin(hdc);
	GdipCreateStringFormat(0, 0, &stringFormat);
	GdipMeasureString(hdc, text, count, d->font, &layout, stringFormat, &box, &fitted, &lines);
	GdipDeleteStringFormat(stringFormat);
	end(hdc);
	height = (int)ceilf(box.Height);
	rect->right = rect->left + (int)ceilf(box.Width);
	rect->bottom = rect->top + height;
	return height;
}
