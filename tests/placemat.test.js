const { test, before, after } = require('node:test');
const assert = require('node:assert');
const { spawn } = require('node:child_process');
const { chromium } = require('playwright-core');

const url = 'http://127.0.0.1:5191/';
const items = ['Pay the bills', 'Call Mom', 'Sunny weather for the picnic', 'Fix the leaky faucet', 'World peace'];
let server, browser;

before(async () => {
    server = spawn('dotnet', ['run', '--no-build', '--project', 'src/Placemat'], { env: { ...process.env, ASPNETCORE_URLS: url }, detached: true });
    browser = await chromium.launch({ executablePath: '/usr/bin/chromium', args: ['--no-sandbox', '--disable-gpu', '--disable-quic', '--disable-background-networking', '--disable-component-update', '--disable-sync'] });
    while (!await fetch(url).then(r => r.ok, () => false))
        await new Promise(r => setTimeout(r, 500));
});
after(() => browser.close().then(() => process.kill(-server.pid)));

async function open() {
    const page = await browser.newPage();
    page.requests = [];
    page.on('request', r => page.requests.push(r.url()));
    await page.route('**/ajax.googleapis.com/**', r => r.fulfill({ path: require.resolve('jquery-ui/dist/jquery-ui.min.js') }));
    await page.goto(url);
    return loaded(page);
}
const loaded = page => page.locator('div.ThePlacemat').waitFor().then(() => page);
const star = (page, item, n) => page.locator('.BelriniaStar').nth(item).locator('b').nth(n - 1).click();
const sides = page => Promise.all(['SideATx', 'SideBTx'].map(id => page.frameLocator(`#${id}_ifr`).locator('li').allInnerTexts()));
const done = page => page.locator('h1', { hasText: "It's Done!" }).waitFor();
const pinged = (page, item) => assert.ok(page.requests.some(u => u.endsWith('item=' + item)));

test('opens with the main list, both sides and the button', async () => {
    const page = await open();
    assert.deepStrictEqual(await page.locator('#MainList li').allInnerTexts(), items);
    assert.deepStrictEqual(await page.locator('th').allInnerTexts(), ['my plate', 'universal manager']);
    assert.deepStrictEqual(await sides(page), [[], []]);
    assert.strictEqual(await page.innerText('button.MakeItSo'), 'make it so');
    pinged(page, 'ViewPlacemat');
});

test('stars re-distribute the sides by level', async () => {
    const page = await open();
    await star(page, 0, 4);
    await star(page, 1, 2);
    assert.deepStrictEqual(await sides(page), [[items[0]], [items[1]]]);
    await star(page, 1, 3);
    assert.deepStrictEqual(await sides(page), [items.slice(0, 2), []]);
});

test('the timer saves both sides and a reload restores them', async () => {
    const page = await open();
    await star(page, 2, 5);
    await star(page, 3, 1);
    await page.waitForTimeout(1500);
    await page.reload();
    assert.deepStrictEqual(await sides(await loaded(page)), [[items[2]], [items[3]]]);
});

test('make it so gobbles the universal manager and offers my plate by e-mail; do another', async () => {
    const page = await open();
    await star(page, 0, 5);
    await star(page, 1, 1);
    await page.click('text=make it so');
    await done(page);
    const [text, px] = await page.locator('#SideBTx').evaluate(t => [t.value, parseInt(getComputedStyle(t).fontSize)]);
    assert.ok(text === '' && px > 16 + items[1].length, 'a step a letter, a pixel larger each');
    assert.strictEqual(await page.innerText('button.MakeItSo'), 'do another');
    await page.locator('td.SideB div.Side.Done').waitFor();
    const mail = decodeURIComponent(await page.getAttribute('.BelriniaGear a', 'href'));
    assert.ok(mail.includes(items[0]) && !mail.includes(items[1]));
    pinged(page, 'DoPlacemat');
    await page.click('text=do another');
    await page.frameLocator('#SideBTx_ifr').locator('li').waitFor();
    assert.strictEqual(await page.innerText('button.MakeItSo'), 'make it so');
    assert.deepStrictEqual(await sides(page), [[items[0]], [items[1]]]);
});

test('make it so with nothing on the universal manager', async () => {
    const page = await open();
    await page.click('text=make it so');
    await done(page);
});
