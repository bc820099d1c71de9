// Stands in for Script#'s runtime: the JavaScript half of stubs/, handing each call to the page.
const compiled = {};
export const lit = (script, a) => (compiled[script] ??= Function('a', 'return ' + script.replace(/\{(\d+)\}/g, 'a[$1]')))(a);
export const fn = f => (...a) => f(a[0]);
