/* Stand-in for the three kernel32 calls of 049 (GarvaNix): LoadLibrary, GetProcAddress and FreeLibrary on dlopen,
 * dlsym and dlclose; GarvaNix.dll.config maps kernel32.dll to this library. */
#include <dlfcn.h>

void *LoadLibrary(const char *name)
{
	return dlopen(name, RTLD_NOW | RTLD_LOCAL);
}

void *GetProcAddress(void *module, const char *name)
{
	return module ? dlsym(module, name) : 0;
}

int FreeLibrary(void *module)
{
	return module ? dlclose(module) == 0 : 0;
}
