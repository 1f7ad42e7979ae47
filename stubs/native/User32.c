/* Stand-in for User32.dll's LockWindowUpdate under Mono: there is no window locking on X11,
   so the call does nothing and reports success. */
int LockWindowUpdate(void *hWndLock)
{
    (void)hWndLock;
    return 1;
}
