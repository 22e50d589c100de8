/* Stand-in for the Win32 functions (user32.dll, kernel32.dll) that the add-in calls, built as
 * libuser32.so and libkernel32.so. Not Windows: messages go to the message queue of Mono's own
 * Windows Forms (XplatUI), found through Mono's embedding API that the mono process exports.
 * There is no keyboard or mouse device here, so a hook is only recorded and released. */
#define _GNU_SOURCE
#include <stdint.h>
#include <unistd.h>
#include <sys/syscall.h>
#include <mono/jit/jit.h>
#include <mono/metadata/assembly.h>
#include <mono/metadata/class.h>
#include <mono/metadata/object.h>

static MonoObject *invoke_xplatui(const char *name, int argc, void **args)
{
    MonoImage *image = mono_image_loaded("System.Windows.Forms");
    if (!image)
        return NULL;
    MonoClass *xplatui = mono_class_from_name(image, "System.Windows.Forms", "XplatUI");
    MonoMethod *method = xplatui ? mono_class_get_method_from_name(xplatui, name, argc) : NULL;
    if (!method)
        return NULL;
    MonoObject *exception = NULL;
    MonoObject *result = mono_runtime_invoke(method, NULL, args, &exception);
    return exception ? NULL : result;
}

static MonoObject *send_or_post(const char *name, intptr_t hwnd, int msg, intptr_t wparam, intptr_t lparam)
{
    void *args[] = { &hwnd, &msg, &wparam, &lparam };
    return invoke_xplatui(name, 4, args);
}

int PostMessage(intptr_t hwnd, int msg, intptr_t wparam, intptr_t lparam)
{
    MonoObject *result = send_or_post("PostMessage", hwnd, msg, wparam, lparam);
    return result ? *(char *)mono_object_unbox(result) : 0;
}

intptr_t SendMessage(intptr_t hwnd, int msg, intptr_t wparam, intptr_t lparam)
{
    MonoObject *result = send_or_post("SendMessage", hwnd, msg, wparam, lparam);
    return result ? *(intptr_t *)mono_object_unbox(result) : 0;
}

intptr_t GetActiveWindow(void)
{
    MonoObject *result = invoke_xplatui("GetActive", 0, NULL);
    return result ? *(intptr_t *)mono_object_unbox(result) : 0;
}

intptr_t GetDesktopWindow(void)
{
    return 0;
}

static intptr_t last_hook = 0;

intptr_t SetWindowsHookEx(int id_hook, void *proc, intptr_t module, int thread_id)
{
    return ++last_hook;
}

int UnhookWindowsHookEx(intptr_t hook)
{
    return hook > 0 && hook <= last_hook;
}

int CallNextHookEx(intptr_t hook, int code, intptr_t wparam, intptr_t lparam)
{
    return 0;
}

unsigned int GetCurrentThreadId(void)
{
    return (unsigned int)syscall(SYS_gettid);
}

unsigned int GetDpiForSystem(void)
{
    return 96;
}
