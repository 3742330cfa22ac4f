/*
 * Stand-in for the native BoxedAppSDK.dll behind Talsatec.Virtualisation.BoxedAppSDK, the
 * virtualisation library: there is no sandbox here, so a virtual file is simply a real file the
 * stand-in creates at the requested path. BoxedAppSDK_SetContext keeps nothing, BoxedAppSDK_Init
 * always succeeds, and BoxedAppSDK_CreateVirtualFile returns a pseudo handle that owns nothing
 * (closing it does nothing), or INVALID_HANDLE_VALUE when the file can't be created.
 * Every virtual file is printed as "BoxedAppSDK: virtual file <path>".
 */
#include <stdint.h>
#include <stdio.h>

#define CREATE_NEW 1
#define PSEUDO_HANDLE ((void *)(intptr_t)0x7FFF0000)
#define INVALID_HANDLE_VALUE ((void *)(intptr_t)-1)

void BoxedAppSDK_SetContext(const char *code)
{
    (void)code;
}

int BoxedAppSDK_Init(void)
{
    return 1;
}

/* Creates (or, but for CREATE_NEW, empties) the file at path; the other arguments are not used. */
void *BoxedAppSDK_CreateVirtualFile(const char *path, uint32_t access, uint32_t share, void *security,
    uint32_t disposition, uint32_t attributes, void *templateFile)
{
    FILE *file;
    (void)access; (void)share; (void)security; (void)attributes; (void)templateFile;
    if (disposition == CREATE_NEW && (file = fopen(path, "rb")))
    {
        fclose(file);
        return INVALID_HANDLE_VALUE;
    }
    if (!(file = fopen(path, "wb")))
        return INVALID_HANDLE_VALUE;
    fclose(file);
    printf("BoxedAppSDK: virtual file %s\n", path);
    fflush(stdout);
    return PSEUDO_HANDLE;
}
